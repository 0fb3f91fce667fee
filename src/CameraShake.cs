/*
 * Jitters a transform around the local position it had in Awake while shake, a remaining time, is
 * above zero, then snaps it back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    /// <summary>
    /// Remaining shake time; with decreaseFactor 1, a value of 0.5 shakes for half a second.
    /// </summary>
    public float shake;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }

        // Captured once: every frame Update writes originalPos or an offset from it, so any later
        // change to this local position is overwritten.
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shake > 0)
        {
            // insideUnitSphere gives an offset of length at most 1, so the default shakeAmount
            // moves the transform up to 0.7 units, including along z.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake = 0.0f;
            camTransform.localPosition = originalPos;
        }
    }
}

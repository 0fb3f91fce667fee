/*
 * Expires a dropped item. After 5 seconds of being active it blinks by toggling its renderer every
 * 0.2 seconds, and 2.6 seconds into the blinking it destroys itself, about 7.6 seconds in all.
 */
using UnityEngine;

public class DropItemModel : MonoBehaviour {

    private static float TIME_TO_BLINK = 5;
    private static float TIME_TO_DESTROY = 2.6f;

    public bool isActive;
    public int type;
    private float mTimeToBlink;
    private float mTimeToDestroy;
    private float mTimeBlink;
    private int mState;
    private SpriteRenderer mRenderer;
    
	// Use this for initialization
	void Start () {
        mTimeToBlink = 0;
        mTimeToDestroy = 0;
        mState = 0;
        mRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        // Timers run only while isActive is set, so a drop that is never activated stays
        // indefinitely.
        if (isActive == false) return;

        switch(mState)
        {
            case 0:
                mTimeToBlink += Time.deltaTime;
                if(mTimeToBlink >= TIME_TO_BLINK)
                {
                    mState = 1;
                    mTimeBlink = 0;
                }
                break;

            case 1:
                mTimeBlink += Time.deltaTime;
                // Resetting to zero drops any overshoot, so toggles come slightly less often than
                // every 0.2 s, giving at most 13 over the 2.6 s.
                if(mTimeBlink >= 0.2f)
                {
                    mTimeBlink = 0;
                    mRenderer.enabled = !mRenderer.enabled;
                }

                mTimeToDestroy += Time.deltaTime;
                if(mTimeToDestroy >= TIME_TO_DESTROY)
                {
                    // Destroy is deferred to the end of the frame, so the state is moved past 1
                    // first.
                    mState = 2;
                    Destroy(this.gameObject);
                }
                break;

            default:
                break;
        }
	}
}

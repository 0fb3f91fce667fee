/*
 * Sizes the main orthographic camera so that a fixed world width fills the screen width in
 * portrait, with the visible height following from the aspect ratio.
 */
using UnityEngine;

public class CameraHelper
{
	//Call this when device orientation is portrait
	public static void AdjustCameraForPortrait ()
	{
        var t_realRatio = (float)Screen.width / Screen.height;
        // 720 by 1280 gives a ratio of 0.5625 and a height of 7.4 / 0.5625 ≈ 13.16 units;
        // orthographicSize is half of that, about 6.58.
        var t_currentScreenHeight = 7.4f / t_realRatio;
        Camera.main.orthographicSize = t_currentScreenHeight / 2;

        //Move camera transform on y axis;
        var t_defaultWorldHeight = 13.34f;
        // The camera moves down by half the difference from 13.34, about 0.09 in this example. A
        // taller screen gives a negative gap and moves it up. Translate is relative, so each call
        // moves the camera again.
        var t_gap = (t_defaultWorldHeight - t_currentScreenHeight) / 2;

        Camera.main.transform.Translate(new Vector3(0, -t_gap, 0));
    }

    public static void AdjustCameraForPortraitCenter()
    {
        var t_realRatio = (float)Screen.width / Screen.height;
        // Same sizing with a 7.2-unit width and no vertical shift.
        var t_currentScreenHeight = 7.2f / t_realRatio;
        Camera.main.orthographicSize = t_currentScreenHeight / 2;
    }
}

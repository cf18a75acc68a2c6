/*
 * Fits a 1152×768 design to the screen, returning scales with 1 on the wider side.
 */
using UnityEngine;

public class UIadaptation
{
	public UIadaptation()
	{
	}

	public static Vector2 getXY()
	{
		float contentW=1152;
		float contentH=768;
		float activeW=Screen.width;
		float activeH=Screen.height;
		// Cross-multiplying compares aspect ratios without division: boxW >= boxH means
		// width/height >= 1.5. Example: 1920×1080 gives (1, 0.84375).
		float boxW=contentH*activeW;
		float boxH=contentW*activeH;
		if (boxW.Equals(boxH)) {
			return new Vector2(1f,1f);
		} else {
			float scaleX;
			float scaleY;
			if (boxW>=boxH)
			{
				scaleX=1f;
				scaleY=boxH/boxW;
			}
			else
			{
				scaleY=1f;
				scaleX=boxW/boxH;
			}
			return new Vector2(scaleX,scaleY);
		}
	}

	public static float getOnly()
	{
		float contentW=1152;
		float contentH=768;
		float activeW=Screen.width;
		float activeH=Screen.height;
		float boxW=contentH*activeW;
		float boxH=contentW*activeH;
		// Returns the smaller of getXY's two scales.
		if (boxW>=boxH)
		{
			float scaleX=1f;
			float scaleY=boxH/boxW;
			return scaleY;
		}
		else
		{
			float scaleY=1f;
			float scaleX=boxW/boxH;
			return scaleX;
		}
	}
}

/*
 * Shared singleton that spaces button animation start times by a fixed 0.1 step.
 */
using UnityEngine;

public class ButtonAnimationSys
{
	private float animationDistance=0.1f;

	public ButtonAnimationSys(){}
	private static ButtonAnimationSys ba=new ButtonAnimationSys();
	public static ButtonAnimationSys getInstance()
	{
		return ba;
	}
	
	public float AnimationDistance
	{
		get {
			return animationDistance;
		}
	}


	/// <summary>
	/// Item 1 starts at initTime and each later item adds 0.1. Example: initTime 0.5 and currentNum
	/// 3 give 0.7.
	/// </summary>
	public float getTime(float initTime=0,float currentNum=0)
	{
		return initTime+(currentNum-1)*AnimationDistance;
	}
}

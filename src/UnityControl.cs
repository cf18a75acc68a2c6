/*
 * Bridges Unity to the Android host activity. A call reaches the host only when isSDK is true and
 * the app runs on Android; it then invokes the named method on UnityPlayer.currentActivity.
 */
using UnityEngine;

public class UnityControl
{
	public static bool isSDK = false; //打包web用false，打包sdk用true
	
	//通知网页可以显示背景视频和菜单按钮菜单
	public static void SendShowTableScreen(string sceneName)
	{
		// This Android check repeats the one in SafeCall, which also requires isSDK, so nothing is
		// sent while isSDK is false.
		if (Application.platform == RuntimePlatform.Android)
		{
			UnityControl.SafeCall("showTableScreen", sceneName);
		}
	}
	
	//退出游戏时显示退出广告
	public static void SendShowExitAD()
	{

		if (Application.platform == RuntimePlatform.Android)
		{
            //显示退出广告
            UnityControl.SafeCall("showExitAD", string.Empty);
		}
	}
	
	public static void Statistics(string class_1, string class_2){
		// Both statistics methods always log to the console and forward to the host only when
		// isSDK is true.
		Debug.Log(class_1 + " " + class_2);
		if (isSDK){
			UnityControl.SafeCall("Statistics", class_1, class_2);
		}
	}
	
	public static void StatisticsTime(string class_1, string class_2, int class_3){
		Debug.Log(class_1 + " "  + class_2 + " " + class_3);
		if (isSDK){
			// The integer is passed as a third argument to the host method named count.
			UnityControl.SafeCall("count", class_1, class_2, class_3);
		}
	}
	
	/// <summary>
	/// Returns the literal string "null", not a null reference, whenever isSDK is false or the
	/// platform is not Android.
	/// </summary>
	public static string SafeCall_Return(string method, params object[] args)
    {
		if (isSDK ){
	        if (Application.platform == RuntimePlatform.Android)
	        {
	            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	            return jo.Call<string>(method, args);
	        }
	        else
	        {
	            return "null";
	        }
		}else{
			return "null";
		}
    }
	
	public static void SafeCall(string method, params object[] args)
    {
		if (isSDK ){
	        if (Application.platform == RuntimePlatform.Android)
	        {
	            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
	            // Calls the Java method without taking a return value.
	            jo.Call(method, args);
	        }
		}
    }
}

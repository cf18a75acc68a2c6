// Stand-in for the Android host app: Unity's player class, its current activity and the way back into the game.
using System;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		public static void UnitySendMessage(string objectName, string method, string text)
		{
			Print("UnitySendMessage", objectName, method, text);
			// Delivers the message at once, on the calling thread, whereas Unity's
			// UnitySendMessage queues it for the game's main thread.
			GameObject.Find(objectName).SendMessage(method, text);
		}

		internal static void Print(string method, params object[] args)
		{
			Console.WriteLine("[android] " + method + "(" + string.Join(", ", args) + ")");
		}
	}

	public class UnityPlayerActivity
	{
		public void showTableScreen(string scene) { UnityPlayer.Print("showTableScreen", scene); }
		public void showExitAD(string s) { UnityPlayer.Print("showExitAD", s); }
		public void Statistics(string a, string b) { UnityPlayer.Print("Statistics", a, b); }
		public void count(string a, string b, int n) { UnityPlayer.Print("count", a, b, n); }
		public void showToast(string text) { UnityPlayer.Print("showToast", text); }
		public void showIconList(string s) { UnityPlayer.Print("showIconList", s); }
		public void showIcon(string objectName) { UnityPlayer.Print("showIcon", objectName); }
		public void ShowAll(string s) { UnityPlayer.Print("ShowAll", s); }

		// Billing is not here: every purchase answers unpaid.
		public void showThirdPay(string objectName)
		{
			UnityPlayer.Print("showThirdPay", objectName);
			UnityPlayer.UnitySendMessage(objectName, "getThirdPayResult", "fail");
		}
	}
}

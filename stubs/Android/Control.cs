// Stand-in for the Android host app's control class: question database, files, dialogs and the screen recorder.
using System;
using System.IO;
using System.Linq;
using com.unity3d.player;

namespace com.sytatra.unitycontrol
{
	public class Control
	{
		// The host's folders, set by whoever plays the phone.
		public static string databases, videos;
		static string dbName, recording;
		static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mP4DwABAQEAHLCMmQAAAABJRU5ErkJggg==");

		public void setDBName(string name) { UnityPlayer.Print("setDBName", name); dbName = name; }
		public string getDBPath(string name) { UnityPlayer.Print("getDBPath", name); return databases + "/" + name; }

		// The database: one item a line, the table's name, a tab, the item's JSON.
		static string[] Items(string table)
		{
			return File.ReadAllLines(databases + "/" + dbName).Where(l => l.StartsWith(table + "\t")).Select(l => l.Substring(table.Length + 1)).ToArray();
		}

		public int getItemCount(string table) { UnityPlayer.Print("getItemCount", table); return Items(table).Length; }

		public string getMultiItemCount(string tables)
		{
			UnityPlayer.Print("getMultiItemCount", tables);
			return string.Join(":", tables.Split(':').Select(t => Items(t).Length));
		}

		public string getItem(string table, int n) { UnityPlayer.Print("getItem", table, n); return Items(table)[n - 1]; }

		public string getExternalStorageDirectory() { UnityPlayer.Print("getExternalStorageDirectory"); return videos; }

		public string GetFilesName(string extension)
		{
			UnityPlayer.Print("GetFilesName", extension);
			string[] files = Directory.GetFiles(videos).Select(Path.GetFileName).Where(f => f.EndsWith(extension)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
			if (files.Length == 0) return "";
			return "{" + string.Join(",", files.Select((f, i) => "\"" + (i + 1) + "\":\"" + f + "\"")) + "}";
		}

		public void showToast(string text) { UnityPlayer.Print("showToast", text); }
		public void showDialog(string callerName, string functionName) { UnityPlayer.Print("showDialog", callerName, functionName); }
		public void showProgress(bool show) { UnityPlayer.Print("showProgress", show); }

		public void startVideo(string name, int x, int y, int w, int h) { UnityPlayer.Print("startVideo", name, x, y, w, h); recording = name; }
		public void pauseVideo() { UnityPlayer.Print("pauseVideo"); }
		public void resumeVideo() { UnityPlayer.Print("resumeVideo"); }
		public void resizeVideo(int x, int y, int w, int h) { UnityPlayer.Print("resizeVideo", x, y, w, h); }

		public void stopVideo()
		{
			UnityPlayer.Print("stopVideo");
			File.WriteAllText(videos + "/" + recording + "_1.mp4", "placeholder recording");
			File.WriteAllBytes(videos + "/" + recording + ".png", blankPng);
			UnityPlayer.UnitySendMessage("AndroidAndUnity", "saveVideoThumbDone", "");
		}

		public void saveVideo(string callerName, string functionName)
		{
			UnityPlayer.Print("saveVideo", callerName, functionName);
			File.Move(videos + "/" + recording + "_1.mp4", videos + "/" + recording + ".mp4");
			UnityPlayer.UnitySendMessage(callerName, functionName, "");
		}

		public void deleteVideo()
		{
			UnityPlayer.Print("deleteVideo");
			File.Delete(videos + "/" + recording + "_1.mp4");
			File.Delete(videos + "/" + recording + ".png");
		}

		public void playVideo(string name) { Console.WriteLine("[android] playVideo(" + name + "): plays " + videos + "/" + name + ".mp4"); }

		public string getThumb(string name)
		{
			UnityPlayer.Print("getThumb", name);
			string path = videos + "/" + name;
			return File.Exists(path) ? path : null;
		}
	}
}

/*
 * Prepares the runtime before any scene loads. It climbs from the program's folder until
 * Assembly-CSharp.csproj appears and points streaming assets and Resources beside it. It sets up
 * an Android phone with Simplified Chinese, a 1920x1080 screen and one front camera already
 * authorized, and creates data subfolders for files, databases and videos.
 */
using System;
using System.IO;
using UnityEngine;
using com.sytatra.unitycontrol;

namespace Example
{
	// Sets the engine stand-in up as the phone the game ships for.
	public static class Phone
	{
		public static void Setup(string dataFolder)
		{
			string repo = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(repo, "Assembly-CSharp.csproj"))) repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
			Application.platform = RuntimePlatform.Android;
			Application.systemLanguage = SystemLanguage.ChineseSimplified;
			Screen.width = 1920;
			Screen.height = 1080;
			Application.streamingAssetsPath = Path.Combine(repo, "StreamingAssets");
			Resources.folder = Path.Combine(repo, "Resources");
			Application.persistentDataPath = Dir(dataFolder, "files");
			Control.databases = Dir(dataFolder, "databases");
			Control.videos = Dir(dataFolder, "videos");
			WebCamTexture.devices = new[] { new WebCamDevice("front camera", true) };
			Application.authorized = UserAuthorization.WebCam;
		}

		static string Dir(string data, string name)
		{
			// CreateDirectory also succeeds when the folder already exists, returning its full
			// path either way.
			return Directory.CreateDirectory(Path.Combine(data, name)).FullName;
		}
	}
}

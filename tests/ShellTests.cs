/*
 * Checks the shell around the three sections: launch unpacking the database, the start screen's
 * buttons and Back handling, key routing through keyMonitor and LockScreen, the bridge to the
 * Android host, and the objects kept across scene loads. Probe is a scene object that records the
 * key codes and pay results the game sends it by message name. Host calls are checked through
 * their "[android]" log lines, and the bridge test switches Application.platform to Linux to see
 * the answers given without the host.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Records what the game sends to it, as a scene's object would receive it.</summary>
public class Probe : MonoBehaviour
{
	/// <summary>
	/// Messages in the order received: key codes by name, pay results as sent.
	/// </summary>
	public List<string> heard = new List<string>();
	void onKeyCode(KeyCode kc) { heard.Add(kc.ToString()); }
	void payCallBack(string rs) { heard.Add(rs); }
}

public class ShellTests
{
	public ShellTests() { Game.Boot(); }

	[Fact]
	public void LaunchUnpacksTheDatabaseAndOpensTheStartScreenWithMusic()
	{
		// Launch unpacks the database into the data folder's databases directory and logs a
		// getDBPath call; LaunchLog is the log of the one boot.
		string db = Path.Combine(Game.Data, "databases", "db_v1.db");
		Assert.Contains("miyu\t{", File.ReadAllText(db));
		Assert.Contains("[android] getDBPath(db_v1.db)", Game.LaunchLog);
		Assert.Contains("== scene start ==", Game.LaunchLog);
		Assert.Contains("[android] showTableScreen(LAUNCH)", Game.LaunchLog);
		Assert.Contains("♪ Audio: music", Game.LaunchLog);
		// Both sections' Exchange classes hold the same value after launch.
		Assert.Equal("unity4", Paper.Exchange.all2ToB);
		Assert.Equal("unity4", Act.Exchange.all2ToB);
	}

	[Fact]
	public void StartScreenOpensEachSectionAndBackShowsTheExitAd()
	{
		// Escape on the start screen asks the host for the exit ad.
		Assert.Contains("[android] showExitAD()", Game.Run("load start", "key Escape"));
		Game.Run("send PanelStart onButton1");
		Assert.Equal("Paper_home", Application.loadedLevelName);
		Game.Run("load start", "wait 0.1", "send PanelStart onButton2");
		Assert.Equal("Act_home", Application.loadedLevelName);
		string log = Game.Run("load start", "wait 0.1", "send PanelStart onButton3");
		Assert.Equal("JIMU_HOME", Application.loadedLevelName);
		Assert.Contains("[android] showTableScreen(JIMU_HOME)", log);
		// Entering JiMu stops the background music and disables the Audio listener; Escape back to
		// start restores both.
		Assert.False(Seltetra.AudioManagerScript.getInstance().mainAudioScript.m_AudioBG.isPlaying);
		Assert.False(Game.Get<AudioListener>("Audio").enabled);
		Game.Run("key Escape", "wait 0.1");
		Assert.Equal("start", Application.loadedLevelName);
		Assert.True(Seltetra.AudioManagerScript.getInstance().mainAudioScript.m_AudioBG.isPlaying);
		Assert.True(Game.Get<AudioListener>("Audio").enabled);
	}

	[Fact]
	public void BackKeyReachesTheCurrentReceiverUnlessTheScreenIsLocked()
	{
		Game.Run("load start", "wait 0.1");
		Probe probe = new GameObject("probe").AddComponent<Probe>();
		keyMonitor.getInstance().CurrentReceiver = probe.gameObject;
		// Only Escape is forwarded to the current receiver; A and D are not.
		Game.Run("key Escape", "key A", "key D");
		Assert.Equal(new[] { "Escape", "Escape" }, probe.heard);
		// While the screen is locked, Escape is held back; with no receiver, it reaches nothing.
		LockScreen.getInstance().lockAll();
		Game.Run("key Escape");
		LockScreen.getInstance().unlockAll();
		Assert.Equal(2, probe.heard.Count);
		keyMonitor.getInstance().CurrentReceiver = null;
		Game.Run("key Escape");
		Assert.Equal(2, probe.heard.Count);

		// With the private locker field cleared by reflection, Escape reaches the receiver again;
		// the finally restores the locker and clears the receiver for later tests.
		GameObject locker = Game.Field<GameObject>(LockScreen.getInstance(), "locker");
		Game.Set(LockScreen.getInstance(), "locker", null);
		keyMonitor.getInstance().CurrentReceiver = probe.gameObject;
		try { Game.Run("key Escape"); }
		finally { Game.Set(LockScreen.getInstance(), "locker", locker); keyMonitor.getInstance().CurrentReceiver = null; }
		Assert.Equal(3, probe.heard.Count);
	}

	[Fact]
	public void HostBridgeForwardsToTheAndroidHostAndAnswersOnItsOwnElsewhere()
	{
		AndroidUnityInteraction aui = Game.Get<AndroidUnityInteraction>("AndroidAndUnity");
		Probe payer = new GameObject("payer").AddComponent<Probe>();
		// The mark limits the checked log to this test's calls.
		int mark = Game.Mark();
		aui.UTAshowToast("hi");
		aui.toast("saved");
		aui.showDialog("PanelVideo", "onDeleteResult");
		aui.showProgress(true);
		aui.UTAshowIconList();
		aui.UTAshowExitAD("");
		UnityControl.Statistics("open_paper", "p1");
		// With isSDK off, Statistics sends nothing to the host.
		UnityControl.isSDK = false;
		UnityControl.Statistics("open_paper", "p2");
		UnityControl.isSDK = true;
		// Paying opens the host's third-party pay for the bridge object; a "paid" result reaches
		// the payer as "fail".
		aui.UTAPay(payer.gameObject);
		aui.getThirdPayResult("paid");
		string log = Game.Since(mark);
		foreach (string call in new[] { "showToast(hi)", "showToast(saved)", "showDialog(PanelVideo, onDeleteResult)", "showProgress(True)", "showIconList()", "showExitAD()", "Statistics(open_paper, p1)", "showThirdPay(AndroidAndUnity)" })
			Assert.Contains("[android] " + call, log);
		Assert.DoesNotContain("Statistics(open_paper, p2)", log);
		Assert.Equal(new[] { "fail" }, payer.heard);
		// On Android the counts come from the unpacked database: 15 miyu items, and "23:22" for
		// renwu:dongwu.
		Assert.Equal(15, DBControl.getItemCount("miyu"));
		Assert.Equal("23:22", DBControl.getMultiItemCount("renwu:dongwu"));
		Assert.Contains("\"question\"", DBControl.getItem(new KeyValuePair<string, int>("miyu", 1)));
		Assert.Equal(Path.Combine(Game.Data, "videos"), aui.getStorageDirectory());

		// Act's sound effects are cleared and loadSoundCommon refills them; the game is on the
		// start screen afterwards.
		Game.Run("load start", "wait 0.1", "send PanelStart onButton2", "wait 0.5");
		Act.ItselfAudio actAudio = Act.AudioManagerScript.getInstance().mainAudioScript;
		System.Array.Clear(actAudio.effects);
		aui.loadSoundCommon();
		Game.Run("wait 0.1");
		Assert.NotNull(actAudio.effects[0]);
		Assert.Equal("start", Application.loadedLevelName);

		// Off Android, the bridge answers with its own values and sends nothing to the host; the
		// finally restores Android for the other tests.
		Application.platform = RuntimePlatform.LinuxPlayer;
		try
		{
			mark = Game.Mark();
			UnityControl.SendShowTableScreen("LAUNCH");
			aui.toast("nobody");
			Assert.Equal(10, DBControl.getItemCount("miyu"));
			Assert.Equal("10:9:20:10:7", DBControl.getMultiItemCount("renwu:dongwu"));
			Assert.Contains("local:rw06", DBControl.getItem(new KeyValuePair<string, int>("miyu", 1)));
			Assert.StartsWith("{\"1\":\"local1.png\"", aui.getFilesName(".mp4"));
			Assert.Equal("", aui.getStorageDirectory());
			Assert.Null(aui.getThumb("x.png"));
			Assert.Equal(Application.persistentDataPath + "/db", aui.getDBpath("db"));
			Assert.DoesNotContain("[android]", Game.Since(mark));
		}
		finally { Application.platform = RuntimePlatform.Android; }
	}

	[Fact]
	public void KeptObjectsSurviveASceneLoadAndOthersGo()
	{
		// Only objects carrying PreLoad, Itself or ItselfMask outlive a scene load, and the lock
		// screen's locker is kept too; they are destroyed at the end so later tests do not inherit
		// them.
		Game.Run("load start");
		GameObject plain = new GameObject("plain");
		GameObject kept = new GameObject("kept"), itself = new GameObject("itself"), mask = new GameObject("mask");
		kept.AddComponent<PreLoad>(); itself.AddComponent<Itself>(); mask.AddComponent<ItselfMask>();
		Game.Run("wait 0.1", "load start");
		Assert.True(plain == null);
		Assert.True(kept && itself && mask);
		Assert.NotNull(Game.Find("locker"));
		Object.Destroy(kept); Object.Destroy(itself); Object.Destroy(mask);
		Game.Run("wait 0.1");
	}
}

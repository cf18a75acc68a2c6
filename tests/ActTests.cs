/*
 * Drives the Act section end to end through Game.Run command scripts, reading back the log text
 * those scripts return, StaticValue fields, text meshes, PlayerPrefs and the files in the videos
 * folder. Home reaches Act home from the start screen with a freshly loaded sound pack, and Round
 * builds on it to reach a round in play. Answer then plays questions by tilting. Several tests use
 * Game.Mark and Game.Since to look only at log lines written after a given point.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so Game.Boot runs once ahead of each test.
	/// </summary>
	public ActTests() { Game.Boot(); }

	/// <summary>
	/// The tests below find recordings here as name.mp4 or name_1.mp4, with thumbnails as name.png.
	/// </summary>
	static string Videos => Path.Combine(Game.Data, "videos");

	/// <summary>Act home entered from the start screen, its sound pack loaded as on a first entry.</summary>
	static string Home()
	{
		// Destroying every audio_act object first forces the home scene to build its sound pack
		// again, which the first test counts as 13 loaded effects.
		foreach (GameObject g in Host.Objects()) if (g.tag == "audio_act") Object.Destroy(g);
		return Game.Run("load start", "wait 0.1", "send PanelStart onButton2", "wait 0.5");
	}

	/// <summary>From the start screen to a round in play: mode and players chosen, held upright, the countdown over.</summary>
	static string Round(string mode, int players)
	{
		Home();
		// The upright tilt starts the countdown, and the 3.5 s wait outlasts it: in the
		// three-player test the pause button is still disabled 0.1 s after this tilt and enabled
		// after 3.5 s more.
		return Game.Run("send PanelHome " + mode, "send PanelHint onButtonPlayerCount" + players, "send PanelHint onStart", "wait 0.1", "tilt 0 -1 0", "wait 3.5");
	}

	static void Answer(int count, bool right)
	{
		// Each answer is one tilt and a return to upright. Tilting to 0 0 1 counts the question
		// right and 0 0 -1 passes it; the round tests' totals show passes under skip.
		for (int i = 0; i < count; i++) Game.Run(right ? "tilt 0 0 1" : "tilt 0 0 -1", "tilt 0 -1 0");
	}

	static string Text(string name) => Game.Get<TextMesh>(name).text;

	[Fact]
	public void HomeLoadsItsSoundsOpensEachModeAndGoesBack()
	{
		string log = Home();
		// Counts loaded effects, skipping null slots, so empty entries in the effects list do not
		// affect the total.
		Assert.Equal(13, Act.AudioManagerScript.getInstance().mainAudioScript.effects.Count(c => c != null));
		Assert.Contains("♪ ActAudio(Clone): 5", log);
		var modes = new Dictionary<string, GAME_TYPE> { { "onButtonSound", GAME_TYPE.SOUND }, { "onButtonUnsound", GAME_TYPE.UNSOUND }, { "onButtonAnswer", GAME_TYPE.ANSWER } };
		// The expected effect number follows the order of the modes dictionary: 1 for sound, 2 for
		// unsound, 3 for answer. Every mode also plays effect 6, and leaving with Escape plays 5
		// again.
		int effect = 1;
		foreach (var mode in modes)
		{
			log = Game.Run("send PanelHome " + mode.Key, "wait 1.6");
			Assert.Equal(mode.Value, StaticValue.gameType);
			Assert.Null(Game.Find("PanelHome"));
			Assert.Contains("♪ ActAudio(Clone): " + effect++, log);
			Assert.Contains("♪ ActAudio(Clone): 6", log);
			Assert.Contains("[android] showTableScreen(ACT_HINT)", log);
			log = Game.Run("key Escape");
			Assert.Null(Game.Find("PanelHint"));
			// After Escape the hint panel is gone and key input goes back to PanelHome, so the
			// next mode button can be sent.
			Assert.Equal(Game.Find("PanelHome"), keyMonitor.getInstance().CurrentReceiver);
			Assert.Contains("♪ ActAudio(Clone): 5", log);
		}
		Assert.Contains("[android] showIconList()", Game.Run("send PanelHome onProduct"));
		// Starting from 1, one press of the music button writes 0, swaps the sprite and stops the
		// background track. The second press switches it back before Escape leaves for start,
		// where no audio_act object may remain.
		PlayerPrefs.SetInt("bgSound", 1);
		Game.Run("send PanelHome onButtonBG");
		Assert.Equal(0, PlayerPrefs.GetInt("bgSound"));
		Assert.Equal("02a", Game.Get<tk2dSprite>("buttonBG").CurrentSpriteName);
		Assert.False(Seltetra.AudioManagerScript.getInstance().mainAudioScript.m_AudioBG.isPlaying);
		Game.Run("send PanelHome onButtonBG", "key Escape", "wait 0.1");
		Assert.Equal("start", Application.loadedLevelName);
		Assert.Null(GameObject.FindGameObjectWithTag("audio_act"));
	}

	[Fact]
	public void HintDrawsDistinctQuestionsOfTheModesTables()
	{
		var tables = new Dictionary<string, string[]> {
			{ "onButtonSound", new[] { "renwu", "dongwu", "shucai", "shuiguo" } },
			{ "onButtonUnsound", new[] { "renwu", "dongwu" } },
			{ "onButtonAnswer", new[] { "miyu", "jizhuanwan", "xiehouyu" } } };
		// Players mapped to questions drawn: 20, 30 or 45 for 2, 3 or 4 players.
		var sizes = new Dictionary<int, int> { { 2, 20 }, { 3, 30 }, { 4, 45 } };
		foreach (var mode in tables)
			foreach (var size in sizes)
			{
				Home();
				// No wait follows onStart, so StaticValue is read before the game scene loads, and
				// the next Home starts the next case from scratch.
				Game.Run("send PanelHome " + mode.Key, "send PanelHint onButtonPlayerCount" + size.Key, "send PanelHint onStart");
				Assert.Equal(size.Key, StaticValue.playerCount);
				Assert.Equal(size.Value, StaticValue.questionList.Distinct().Count());
				// Each drawn question is a table name paired with a 1-based index no larger than
				// DBControl's item count for that table.
				Assert.All(StaticValue.questionList, q => Assert.InRange(q.Value, 1, DBControl.getItemCount(q.Key)));
				Assert.All(StaticValue.questionList, q => Assert.Contains(q.Key, mode.Value));
			}
		// Only this wait lets the last start go through to the game scene.
		Game.Run("wait 0.1");
		Assert.Equal("Act_game", Application.loadedLevelName);
	}

	[Fact]
	public void ATwoPlayerRoundEndsWhenTheTimerRunsOut()
	{
		Round("onButtonSound", 2);
		Assert.Equal(64, Game.Get<SpriteRenderer>("sprite").sprite.texture.width);
		var item = MyJson.Parse(DBControl.getItem(StaticValue.questionList[0])) as MyJson.JsonNode_Object;
		Assert.Equal(item["answer"].ToString(), Text("MyBoard/answer"));
		// Worked totals: 3 right and 2 passed out of 20 leave 15 unplayed, and after the 30 s wait
		// these count as overtime, so 20 = 3 + 2 + 15.
		Answer(3, true);
		Answer(2, false);
		string log = Game.Run("wait 30");
		Assert.Contains("[android] stopVideo()", log);
		Assert.Equal(new[] { "20", "3", "2", "15" }, new[] { Text("PanelDone/content/all"), Text("PanelDone/content/right"), Text("PanelDone/content/skip"), Text("PanelDone/content/overtime") });
		Assert.Contains("[android] Statistics(finish_act, SOUND)", log);
	}

	[Fact]
	public void AFourPlayerRoundEndsAfterThreePlayersOfFifteen()
	{
		Round("onButtonAnswer", 4);
		// Answer mode shows the answer with a fixed prefix and no label child, and wraps the
		// question to lines of at most 22 characters.
		Assert.StartsWith("答案：", Text("MyBoard/answer"));
		Assert.Null(Game.Find("MyBoard/answer/label"));
		Assert.All(Text("MyBoard/question").Split('\n'), line => Assert.True(line.Length <= 22));
		// The 45 questions go out in turns of 15. After the first and second turn PanelChange
		// appears, and continuing and holding upright give key input back to PanelControl. After
		// the third turn the results show 45 right and 0 overtime with no fourth turn.
		for (int player = 1; player <= 3; player++)
		{
			Answer(15, true);
			Assert.Equal(player < 3, Game.Find("PanelChange/content") != null);
			if (player < 3) Game.Run("send PanelChange onButtonContinue", "tilt 0 -1 0");
			if (player < 3) Assert.Equal(Game.Find("PanelControl"), keyMonitor.getInstance().CurrentReceiver);
		}
		Assert.Equal("45", Text("PanelDone/content/right"));
		Assert.Equal("0", Text("PanelDone/content/overtime"));
		Assert.Equal(45, Game.Get<MyBoard>("MyBoard").currentNum);
	}

	[Fact]
	public void AThreePlayerRoundIsRecordedPausedResumedAndSavedUnderItsName()
	{
		Home();
		string log = Game.Run("send PanelHome onButtonAnswer", "send PanelHint onButtonPlayerCount3", "send PanelHint onStart", "wait 0.1", "tilt 0 -1 0");
		// The tilt is followed by only 0.1 s here, so the countdown is still running and the pause
		// button is still disabled.
		Assert.False(Game.Get<tk2dButton>("buttonPause").enabled);
		log = Game.Run("wait 3.5");
		Assert.True(Game.Get<tk2dButton>("buttonPause").enabled);
		string name = StaticValue.videoName;
		// The recording is named with exactly 14 digits.
		Assert.Matches("^[0-9]{14}$", name);
		Assert.Contains("[android] startVideo(" + name + ", 960, 540, 561, 374)", log);
		int mark = Game.Mark();
		// Passing all 15 questions of the first turn pauses recording until Continue resumes it.
		// The second turn answers nothing, so the saved scores read 30 = 0 right + 15 skip + 15
		// overtime.
		Answer(15, false);
		Assert.Contains("[android] pauseVideo()", Game.Since(mark));
		Assert.Contains("[android] resumeVideo()", Game.Run("send PanelChange onButtonContinue"));
		log = Game.Run("tilt 0 -1 0", "wait 31");
		Assert.Contains("[android] stopVideo()", log);
		Assert.Equal("{\"allNum\":\"30\",\"right\":\"0\",\"overtime\":\"15\",\"skip\":\"15\"}", PlayerPrefs.GetString(name));
		// At this point the recording exists only under the _1 suffix, because nothing has been
		// saved.
		Assert.True(File.Exists(Path.Combine(Videos, name + "_1.mp4")));
	}

	[Fact]
	public void PauseStopsAndResumesTheRound()
	{
		Round("onButtonSound", 2);
		Assert.Contains("[android] pauseVideo()", Game.Run("send PanelControl onButtonPause"));
		// With the round paused the timer text stays the same across a 1 s wait, and a right
		// answer is not counted. The second press resumes the round and the timer moves again.
		string time = Text("MyTimer");
		Game.Run("wait 1");
		Assert.Equal(time, Text("MyTimer"));
		Answer(1, true);
		Assert.Equal(0, Game.Get<MyBoard>("MyBoard").right);
		Assert.Contains("[android] resumeVideo()", Game.Run("send PanelControl onButtonPause", "wait 0.1"));
		Assert.NotEqual(time, Text("MyTimer"));
		Game.Run("send PanelControl onButtonHome", "wait 0.1");
		Assert.Equal("Act_home", Application.loadedLevelName);
	}

	[Fact]
	public void ResultsShowTheThumbnailAndASavedVideoIsKeptAtHome()
	{
		Round("onButtonSound", 2);
		Game.Run("wait 30", "wait 0.1");
		string name = StaticValue.videoName;
		// The thumbnail's texture is 1 pixel wide, and the frame around it is sized 41 by 31.
		Assert.Equal(1, Game.Get<SpriteRenderer>("PanelDone/content/kuang/video").sprite.texture.width);
		Assert.Equal(new Vector2(41, 31), Game.Get<tk2dSlicedSprite>("PanelDone/content/kuang").dimensions);
		// Before saving, playback uses the _1 recording. Saving reports back to PanelDone through
		// combinationDone, shows a toast and removes the save button, and from then on playback
		// uses the plain name.
		Assert.Contains("[android] playVideo(" + name + "_1)", Game.Run("send PanelDone onButtonPlay"));
		string log = Game.Run("send PanelDone onButtonSave");
		Assert.Contains("[android] saveVideo(PanelDone, combinationDone)", log);
		Assert.Contains("[android] showToast(保存成功)", log);
		Assert.Null(Game.Find("PanelDone/content/buttonSave"));
		Assert.Contains("[android] playVideo(" + name + ")", Game.Run("send PanelDone onButtonPlay"));
		// Going home after a save deletes nothing, so the mp4 file and the PlayerPrefs scores
		// stay.
		log = Game.Run("send PanelDone onButtonHome", "wait 0.1");
		Assert.DoesNotContain("deleteVideo", log);
		Assert.Equal("Act_home", Application.loadedLevelName);
		Assert.True(File.Exists(Path.Combine(Videos, name + ".mp4")));
		Assert.NotEqual("", PlayerPrefs.GetString(name, ""));

		// A second round left without saving loses its _1 recording, its thumbnail and its
		// PlayerPrefs key when the player goes home.
		Round("onButtonSound", 2);
		Game.Run("wait 30", "wait 0.1", "send PanelDone onButtonHome", "wait 0.1");
		name = StaticValue.videoName;
		Assert.False(File.Exists(Path.Combine(Videos, name + "_1.mp4")));
		Assert.False(File.Exists(Path.Combine(Videos, name + ".png")));
		Assert.False(PlayerPrefs.HasKey(name));
	}

	[Fact]
	public void VideoListShowsScoresPlaysAndDeletesAfterTheUsersConfirm()
	{
		// The recorder is driven directly, so three saved videos exist without playing a round.
		// Only b2 is given scores.
		foreach (string f in Directory.GetFiles(Videos)) File.Delete(f);
		var recorder = new com.sytatra.unitycontrol.Control();
		foreach (string name in new[] { "a1", "b2", "c3" })
		{
			recorder.startVideo(name, 0, 0, 0, 0);
			recorder.stopVideo();
			recorder.saveVideo("AndroidAndUnity", "saveVideoThumbDone");
		}
		PlayerPrefs.SetString("b2", "{\"allNum\":\"20\",\"right\":\"7\",\"overtime\":\"10\",\"skip\":\"3\"}");
		Home();
		Game.Run("send PanelHome onButtonInsane", "wait 0.1");
		// a1 has no PlayerPrefs entry, so its right count stays empty.
		Assert.Equal("7", Text("b2/right/right"));
		Assert.Equal("", Text("a1/right/right"));
		Assert.Equal(1, Game.Get<SpriteRenderer>("c3/k/image").sprite.texture.width);
		// Rows sit 2.28 apart starting at -0.1, so c3, the third row, is at -0.1 - 2*2.28 = -4.66.
		// Once b2 is deleted, c3 moves up to -2.38, and the content length becomes 2*2.28 + 0.5 =
		// 5.06.
		Assert.Equal(-0.1f - 2 * 2.28f, Game.Find("c3").transform.localPosition.y, 4);
		Assert.Contains("[android] playVideo(b2)", Game.Run("press b2/buttonPlay"));

		// Delete first asks through showDialog. A cancel result leaves the files in place; an ok
		// result removes the mp4, the png and the row.
		Assert.Contains("[android] showDialog(PanelVideo, onDeleteResult)", Game.Run("press b2/buttonDelete"));
		Game.Run("send PanelVideo onDeleteResult cancel", "wait 0.5");
		Assert.True(File.Exists(Path.Combine(Videos, "b2.mp4")));
		Game.Run("send PanelVideo onDeleteResult ok", "wait 0.5");
		Assert.False(File.Exists(Path.Combine(Videos, "b2.mp4")) || File.Exists(Path.Combine(Videos, "b2.png")));
		Assert.Null(Game.Find("b2"));
		Assert.Equal(-0.1f - 2.28f, Game.Find("c3").transform.localPosition.y, 4);
		Assert.Equal(2 * 2.28f + 0.5f, Game.Get<tk2dUIScrollableArea>("scroll").ContentLength, 4);
		Game.Run("key Escape");
		Assert.Equal(Game.Find("PanelHome"), keyMonitor.getInstance().CurrentReceiver);

		// Deleting the last two rows closes the video panel. A recording made after that shows up
		// when the panel is opened again, and c3 does not come back.
		Game.Run("send PanelHome onButtonInsane", "press a1/buttonDelete", "send PanelVideo onDeleteResult ok", "wait 0.5", "press c3/buttonDelete", "send PanelVideo onDeleteResult ok");
		Assert.Null(Game.Find("PanelVideo"));
		recorder.startVideo("d4", 0, 0, 0, 0);
		recorder.stopVideo();
		recorder.saveVideo("AndroidAndUnity", "saveVideoThumbDone");
		Game.Run("send PanelHome onButtonInsane", "wait 0.1");
		Assert.True(Game.Find("d4") != null);
		Assert.Null(Game.Find("c3"));
		Game.Run("key Escape");

		// With the folder empty the list does not open: a toast is shown and PanelHome keeps key
		// input.
		foreach (string f in Directory.GetFiles(Videos)) File.Delete(f);
		Home();
		string log = Game.Run("send PanelHome onButtonInsane");
		Assert.Contains("[android] showToast(无视频)", log);
		Assert.Null(Game.Find("PanelVideo"));
		Assert.Equal(Game.Find("PanelHome"), keyMonitor.getInstance().CurrentReceiver);
	}

	[Fact]
	public void FrontCameraShowsOnlyWithPermission()
	{
		Round("onButtonUnsound", 2);
		// The camera view's texture is a playing WebCamTexture on the front camera, and leaving
		// for home stops it.
		WebCamTexture tex = Game.Get<MeshRenderer>("MyWebCamera").material.mainTexture as WebCamTexture;
		Assert.Equal("front camera", tex.deviceName);
		Assert.True(tex.isPlaying);
		Game.Run("send PanelControl onButtonHome", "wait 0.1");
		Assert.False(tex.isPlaying);
		// Zero withdraws webcam permission, so a new MyWebCamera gets no texture and no device
		// name. The finally block gives the permission back for the tests that follow.
		Application.authorized = 0;
		try
		{
			GameObject view = new GameObject("view");
			view.AddComponent<MeshRenderer>();
			view.AddComponent<MyWebCamera>();
			Game.Run("wait 0.1");
			Assert.Null(view.GetComponent<MeshRenderer>().material.mainTexture);
			Assert.Null(view.GetComponent<MyWebCamera>().deviceName);
		}
		finally { Application.authorized = UserAuthorization.WebCam; }
	}

	[Fact]
	public void EffectSettingTurnedOffStaysOffAfterARestart()
	{
		// Both runs share the restart data folder. The first looks at the effect button before
		// pressing it, and the second run, started afresh, shows the pressed sprite, so the
		// setting outlasted the restart.
		string data = Path.Combine(Game.Data, "restart");
		Assert.Contains("buttonEffect  sprite 0777\n", Game.RunExample(data, "send PanelStart onButton2", "wait 1", "look", "send PanelHome onButtonEffect"));
		Assert.Contains("buttonEffect  sprite 0777a", Game.RunExample(data, "send PanelStart onButton2", "wait 1", "look"));
	}
}

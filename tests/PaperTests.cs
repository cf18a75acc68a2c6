/*
 * Drives the paper-craft section from the start screen through its home panels, level maps and
 * tutorial player. It checks scene names, sprite and clip names, the static Paper.Exchange values,
 * and the log of sounds and host calls. Home puts the section in a first-entry state by destroying
 * any sound pack objects tagged audio_paper and clearing the chosen level, since a previous test
 * in the shared engine may have left them.
 */
using UnityEngine;
using Xunit;

public class PaperTests
{
	public PaperTests() { Game.Boot(); }

	/// <summary>Paper home entered from the start screen, its sound pack loaded as on a first entry.</summary>
	static string Home()
	{
		foreach (GameObject g in Host.Objects()) if (g.tag == "audio_paper") Object.Destroy(g);
		Paper.Exchange.swfName = 0;
		return Game.Run("load start", "wait 0.1", "send PanelStart onButton1", "wait 0.5");
	}

	/// <summary>
	/// The container that a tk2d scrollable area moves; its local y is the map's scroll position.
	/// </summary>
	static GameObject Content(string map) => Game.Get<tk2dUIScrollableArea>(map).contentContainer;

	[Fact]
	public void HomeOpensThroughTheDoorsToTheMapsAndBackAgain()
	{
		// Set before entry, so opening map 2 must restore this saved scroll position.
		Paper.Exchange.map2SavePosY = 1.5f;
		string log = Home();
		Paper.ItselfAudio audio = Paper.AudioManagerScript.getInstance().mainAudioScript;
		Assert.Equal(new[] { "1", "2" }, System.Array.ConvertAll(audio.effects, c => c.name));
		Assert.Contains("♪ PaperAudio(Clone): 1", log);
		Assert.Contains("[android] showTableScreen(PAPER_HOME)", log);

		// Going through the door locks input for the transition: it is locked at 0.6 seconds and
		// released 2 seconds later, with the level select panel shown.
		Game.Run("send InstantiateHome(Clone) onGoIn", "wait 0.6");
		Assert.True(LockScreen.getInstance().isLocking());
		Game.Run("wait 2");
		Assert.False(LockScreen.getInstance().isLocking());
		Assert.True(Game.Find("panel_select") != null);

		Game.Run("send Panel_Home onButton2Sound");
		Assert.Equal(1.5f, Content("panel_map2").transform.localPosition.y);
		Assert.False(Game.Find("201").transform.FindChild("lock").gameObject.activeSelf);
		// One press on level 205 right after the map opens stays in the home scene; the game opens
		// on a second press.
		Game.Run("send Panel_Home onScrollCallBack panel_map2", "press 205");
		Assert.Equal("Paper_home", Application.loadedLevelName);
		// The scroll callback clamps the content: -3 goes to 0, and 100 goes to 20 − 7.68.
		Content("panel_map2").transform.localPosition = new Vector3(0, -3, 0);
		Game.Run("send Panel_Home onScrollCallBack panel_map2");
		Assert.Equal(0f, Content("panel_map2").transform.localPosition.y);
		Content("panel_map2").transform.localPosition = new Vector3(0, 100, 0);
		Game.Run("send Panel_Home onScrollCallBack panel_map2");
		Assert.Equal(20f - 7.68f, Content("panel_map2").transform.localPosition.y, 4);

		// Escape closes the map and stores its current y, 2, in map2SavePosY for the next opening.
		Content("panel_map2").transform.localPosition = new Vector3(0, 2, 0);
		Game.Run("key Escape");
		Assert.Equal(2f, Paper.Exchange.map2SavePosY);
		Assert.Null(Game.Find("panel_map2"));
		Assert.True(Game.Find("panel_select") != null);
		Game.Run("send Panel_Home onButton2Sound", "press 205");
		Assert.Equal("Paper_home", Application.loadedLevelName);
		// The second press loads the game for level 205 and sends its open statistic.
		log = Game.Run("press 205", "wait 0.1");
		Assert.Equal("Paper_game", Application.loadedLevelName);
		Assert.Equal(205, Paper.Exchange.swfName);
		Assert.Contains("[android] Statistics(open_paper, age6_12_p5)", log);

		// After loading, the menu button returns home with map 2 open; Escape twice closes the map
		// and then the select panel, and a third Escape reaches the start screen with the sound
		// pack gone.
		Game.Run("send PanelGame onLoadDone", "send PanelGame onButtonMenu", "wait 0.5");
		Assert.True(Game.Find("panel_map2") != null);
		log = Game.Run("key Escape", "key Escape");
		Assert.Contains("[android] showTableScreen(PAPER_HOME)", log);
		Assert.Null(Game.Find("panel_select"));
		Game.Run("key Escape", "wait 0.1");
		Assert.Equal("start", Application.loadedLevelName);
		Assert.Null(GameObject.FindGameObjectWithTag("audio_paper"));
	}

	[Fact]
	public void HomeTogglesSoundSmilesAndListsProducts()
	{
		Home();
		// Both sounds start on; each toggle turns its setting off, stores 0, swaps its button
		// sprite, and for music stops the background player.
		PlayerPrefs.SetInt("effectSound", 1);
		PlayerPrefs.SetInt("bgSound", 1);
		Game.Run("send Panel_Home onButtonEffect", "send Panel_Home onButtonBG");
		Assert.Equal(0, PlayerPrefs.GetInt("effectSound"));
		Assert.Equal(0, Paper.Exchange.effectSound);
		Assert.Equal("10", Game.Get<tk2dSprite>("buttonEffect").CurrentSpriteName);
		Assert.Equal("08", Game.Get<tk2dSprite>("buttonBG").CurrentSpriteName);
		Assert.False(Seltetra.AudioManagerScript.getInstance().mainAudioScript.m_AudioBG.isPlaying);
		// Toggling both back on logs no button sound; the setting, the sprite and the music
		// playback all return.
		Assert.DoesNotContain("♪ PaperAudio(Clone): button", Game.Run("send Panel_Home onButtonBG", "send Panel_Home onButtonEffect"));
		Assert.Equal(1, PlayerPrefs.GetInt("effectSound"));
		Assert.Equal("07", Game.Get<tk2dSprite>("buttonBG").CurrentSpriteName);
		Assert.True(Seltetra.AudioManagerScript.getInstance().mainAudioScript.m_AudioBG.isPlaying);

		// Touching the role plays its smile sound and clip, which returns to normal after about a
		// second.
		Assert.Contains("♪ PaperAudio(Clone): smile", Game.Run("send InstantiateHome(Clone) onRole"));
		tk2dSpriteAnimator role = Game.Find("InstantiateHome(Clone)/role").GetComponent<tk2dSpriteAnimator>();
		Assert.Equal("smile", role.CurrentClip.name);
		Game.Run("wait 1.1");
		Assert.Equal("normal", role.CurrentClip.name);
		Assert.Contains("[android] showIconList()", Game.Run("send Panel_Home onProduct"));
	}

	[Fact]
	public void TutorialStepsThroughItsActionsAndCelebratesOnce()
	{
		Home();
		Paper.Exchange.swfName = 203;
		// Level 203 opens the tutorial; before onLoadDone, next starts no action sequence.
		Game.Run("load Paper_game", "wait 0.1");
		Assert.Equal(new Vector3(0.6f, 0.7f, 0), Game.Find("movie").transform.localPosition);
		Game.Run("send PanelGame onButtonNext");
		Assert.Null(Game.Get<GAF.Core.GAFMovieClip>("movie").currentSequenceName);

		Game.Run("send PanelGame onLoadDone");
		// maxActionCount is private and read by reflection: 6 actions, with the back button on
		// sprite 11 at the first.
		Assert.Equal(6, Game.Field<int>(Game.Get<PanelGame>("PanelGame"), "maxActionCount"));
		Assert.Equal("11", Game.Get<tk2dSprite>("buttonPre").CurrentSpriteName);
		// Five presses of next reach action5; a next at action6 stays there, and reaching the end
		// twice still sends the finish statistic only once.
		for (int i = 0; i < 5; i++) Game.Run("send PanelGame onButtonNext");
		Assert.Equal("action5", Game.Get<GAF.Core.GAFMovieClip>("movie").currentSequenceName);
		Assert.Equal("04", Game.Get<tk2dSprite>("buttonPre").CurrentSpriteName);
		Assert.Equal("05", Game.Get<tk2dSprite>("buttonNext").CurrentSpriteName);
		string log = Game.Run("send PanelGame onButtonNext", "send PanelGame onButtonNext", "send PanelGame onButtonPre", "send PanelGame onButtonNext");
		Assert.Equal("action6", Game.Get<GAF.Core.GAFMovieClip>("movie").currentSequenceName);
		Assert.Equal("09", Game.Get<tk2dSprite>("buttonNext").CurrentSpriteName);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, @"Statistics\(finish_paper, age6_12_p3\)"));

		// A second onWin during the celebration plays no second win sound; the win object plays
		// an2 with a p child and is gone within a further 3.1 seconds.
		log = Game.Run("send PanelGame onWin", "send PanelGame onWin", "wait 1.1");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "♪ PaperAudio\\(Clone\\): win"));
		GameObject win = Game.Find("win(Clone)");
		Assert.Equal("an2", win.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.True(Game.Find("win(Clone)/p") != null);
		Game.Run("wait 3.1");
		Assert.True(win == null);

		Game.Run("send PanelGame onButtonMenu", "wait 0.1");
		Assert.Equal("Paper_home", Application.loadedLevelName);
		Paper.Exchange.swfName = 0;
	}
}

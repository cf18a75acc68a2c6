/*
 * Drives the block-building section through its home, editor, save slots and guide the way a
 * player would, with typed commands, then checks the engine's static state and the log. Every test
 * starts from Home, which clears leftover saves and the manager object so new saves number from
 * slot 1, and most tests end with Escape so the next one begins on the start screen. Place and
 * NewModelSaved do what the drag and colour gestures do: they copy a prefab, list it in
 * ObjManager.all_objs_for_save and let a frame pass. Blocks of kind 0, 1 and 2 are used as cube,
 * join and turn blocks.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JiMuTests
{
	/// <summary>
	/// Calling the empty Boot runs Game's static constructor once, so the launch scene and log
	/// capture exist before any test body; all tests share that one engine and run one at a time.
	/// </summary>
	public JiMuTests() { Game.Boot(); }

	/// <summary>
	/// Path of the save file for slot n in the persistent data folder; slots are numbered from 1.
	/// </summary>
	static string Save(int n) => Application.persistentDataPath + "\\ji_mu_save_" + n;

	/// <summary>JiMu home from the start screen with no saves left from earlier runs.</summary>
	static string Home()
	{
		// An ObjManager left by an earlier test is destroyed so the home scene starts with a fresh
		// one.
		GameObject old = Game.Find("ObjManager");
		if (old) Object.Destroy(old);
		// Clearing the count key, slot files 1 to 4 and the load flag makes the next save land in
		// slot 1, which the save tests' numbers depend on.
		PlayerPrefs.DeleteKey("JiMuSaveDateCount");
		for (int n = 1; n < 5; n++) File.Delete(Save(n));
		ObjManager.is_load_save_date = false;
		// The returned log covers entry to the home scene and is used for its music checks.
		return Game.Run("wait 0.1", "load start", "wait 0.1", "send PanelStart onButton3", "wait 0.1");
	}

	/// <summary>Places blocks as the player's drag does: a prefab's copy, dropped and listed for the save.</summary>
	static GameObject Place(int kind, float x, float y, float z)
	{
		GameObject block = Object.Instantiate(ObjManager.jimu[kind]);
		block.transform.position = new Vector3(x, y, z);
		// Marks the drag as finished, as the player's release would.
		block.GetComponent<JiMuCom>().is_drag_end = true;
		// The save, Back, delete and reset steps all act on this list.
		ObjManager.all_objs_for_save.Add(block);
		// One short wait lets the block's own frame updates run before the caller acts on it.
		Game.Run("wait 0.02");
		return block;
	}

	/// <summary>A new model after the intro, a join block standing on a cube, completed and so saved.</summary>
	static void NewModelSaved(int colour)
	{
		// LoadGameDirect starts a new model, and 8 seconds outlast its intro, during which
		// Complete is ignored (see the intro test).
		Game.Run("send ObjManager LoadGameDirect", "wait 8");
		GameObject cube = Place(0, 0, 0, 0);
		Place(1, 0, 1, 0);
		// Colour buttons act on tf_change_color, so the cube takes the colour; the index picks
		// blue, green or red, which the save tests later read back as texture indexes 0, 1 and 4.
		ObjManager.tf_change_color = cube.transform;
		Game.Run("send UIEvent " + new[] { "BlueClicke BtnBlue", "GreenClicke BtnGreen", "RedClicke BtnRed" }[colour], "send UIEvent Complete");
	}

	[Fact]
	public void HomeListsSlotsAndOpensSavesNewModelsAndTheStartScreen()
	{
		string log = Home();
		// Entering home plays the block music and the welcome voice.
		Assert.Contains("♪ ObjManager: block music", log);
		Assert.Contains("♪ gb_wellcome_audiosource: welcome", log);
		// With no saves, the slot list under Content has no entries.
		Assert.Equal(0, Game.Find("Content").transform.childCount);
		// With no saves, OpenSaveDateList still opens the editor scene but leaves
		// is_load_save_date false.
		Game.Run("send ObjManager OpenSaveDateList", "wait 0.1");
		Assert.Equal("JIMU_GAME", Application.loadedLevelName);
		Assert.False(ObjManager.is_load_save_date);

		// Two models saved, blue and then green, fill slots 1 and 2, listed as "1" and "2".
		NewModelSaved(0);
		NewModelSaved(1);
		Game.Run("send UIEvent ReturnHome", "wait 0.1");
		Assert.Equal("JIMU_HOME", Application.loadedLevelName);
		Assert.Equal(new[] { "1", "2" }, Game.Find("Content").GetComponentsInChildrenText());
		// Slot1 reloads the first save's two blocks with the blue index 0 and shows the editor UI,
		// not the game UI.
		Game.Run("send ObjManager ItemButtonClick Slot1", "wait 0.1");
		Assert.Equal("JIMU_GAME", Application.loadedLevelName);
		Assert.Equal(2, ObjManager.all_objs_for_save.Count);
		Assert.Equal(0, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);
		Assert.True(Game.Find("EditorUI") != null);
		Assert.Null(Game.Find("GameUI"));

		// With saves present, OpenSaveDateList loads the latest one, slot 2, whose cube is green
		// (index 1).
		Game.Run("send UIEvent ReturnHome", "wait 0.1", "send ObjManager OpenSaveDateList", "wait 0.1");
		Assert.Equal(2, ObjManager.num_load_save_date);
		Assert.Equal(1, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);
		// LoadGameDirect gives an empty new model, and the Guide preference reads 0.
		Game.Run("send UIEvent ReturnHome", "wait 0.1", "send ObjManager LoadGameDirect", "wait 0.1");
		Assert.Empty(ObjManager.all_objs_for_save);
		Assert.Equal(0, PlayerPrefs.GetInt("Guide"));
		// Escape from home returns to the start scene and removes the ObjManager.
		Game.Run("send UIEvent ReturnHome", "wait 0.1", "key Escape", "wait 0.1");
		Assert.Equal("start", Application.loadedLevelName);
		Assert.Null(Game.Find("ObjManager"));
	}

	[Fact]
	public void ModelIntroColoursTurnsUndoesDeletesAndResets()
	{
		Home();
		// A Complete sent half a second in falls inside the intro: the scene is still entering and
		// game_state stays 0.
		string log = Game.Run("send ObjManager LoadGameDirect", "wait 0.5", "send UIEvent Complete");
		Assert.True(ObjManager.is_entering_scene);
		Assert.Equal(0, ObjManager.game_state);
		// After 8 seconds the intro is over: the block scroll area is shown, the guide is at step
		// 1, a statistic goes to the host and the CGCamera depth is -1.
		log = Game.Run("wait 8");
		Assert.False(ObjManager.is_entering_scene);
		Assert.Equal("ScrollJiMuAreaShow", Game.Get<Animator>("ScrollJiMuArea").CurrentState);
		Assert.Equal(1, ObjManager.guide_step);
		Assert.Contains("[android] Statistics(open_block, game)", log);
		Assert.Equal(-1, Game.Get<Camera>("CGCamera").depth);

		// A cube at the origin, a turn block 2 to the right and another cube 2 to the left, listed
		// in that order.
		GameObject cube = Place(0, 0, 0, 0), turn = Place(2, 2, 0, 0), other = Place(0, -2, 0, 0);
		ObjManager.tf_change_color = cube.transform;
		// Yellow sets texture 5 of the cube's texture list and moves the outline under the yellow
		// button.
		Game.Run("send UIEvent YellowClicke BtnYellow");
		Assert.Same(cube.GetComponent<JiMuCom>().list_texture[5], cube.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal(Game.Find("BtnYellow").transform, Game.Find("OutLine").transform.parent);
		JiMuCom cubeCom = cube.GetComponent<JiMuCom>();
		GameObject face = new GameObject("face");
		// Only one face object is given, and ShowFaceNormal for the back direction makes it
		// active.
		cubeCom.gb_face_normal = new[] { face };
		cubeCom.ShowFaceNormal(-Vector3.forward);
		Assert.True(face.activeSelf);
		// Marking the same joint point twice records index 2 only once, so duplicates are not
		// added.
		cubeCom.SetUsedJointPoint(cubeCom.my_points[2], true);
		cubeCom.SetUsedJointPoint(cubeCom.my_points[2], true);
		Assert.Equal(new[] { 2 }, cubeCom.list_index_for_last_used_point_trigger);
		ObjManager.tf_change_color = turn.transform;
		Transform part = turn.GetComponent<JiMuCom>().gb_turn.transform;
		// TurnJiMu on the turn block rotates its part until the part's up points along -x within
		// 0.1 degree, and moves the guide to step 7.
		Game.Run("send UIEvent TurnJiMu");
		Assert.True(Vector3.Angle(part.up, -Vector3.right) < 0.1f);
		Assert.Equal(7, ObjManager.guide_step);

		// Back removes the block placed last.
		Game.Run("send UIEvent Back", "wait 0.02");
		Assert.True(other == null);
		// Delete removes the block at save_index_camera_focus, here index 0 (the cube), then
		// resets the focus to -1, leaving only the turn block listed.
		ObjManager.save_index_camera_focus = 0;
		Game.Run("send UIEvent BtnDeleteClick", "wait 0.02");
		Assert.True(cube == null);
		Assert.Equal(-1, ObjManager.save_index_camera_focus);
		Assert.Equal(new[] { turn }, ObjManager.all_objs_for_save);
		// ResetAll destroys every listed block, including one placed just before, and empties the
		// list.
		Place(0, 0, 0, 0);
		Game.Run("send UIEvent ResetAll", "wait 0.02");
		Assert.True(turn == null);
		Assert.Empty(ObjManager.all_objs_for_save);
		// Escape leaves the editor so the next test's Home starts clean.
		Game.Run("key Escape", "wait 0.1");
	}

	[Fact]
	public void CompleteJoinsSavesAndFreesTheBlocksAndASaveReloadsTheSame()
	{
		Home();
		Game.Run("send ObjManager LoadGameDirect", "wait 8");
		// A third cube 4 to the right touches nothing; gone is added to the cube's neighbour list
		// and then destroyed, and Complete still succeeds with that dead entry beside the live
		// join.
		GameObject cube = Place(0, 0, 0, 0), join = Place(1, 0, 1, 0), far = Place(0, 4, 0, 0), gone = new GameObject("gone");
		cube.GetComponent<JiMuCom>().list_other_ji_mu.AddRange(new[] { gone.transform, join.transform });
		Object.Destroy(gone);
		ObjManager.tf_change_color = join.transform;
		// Green on the join, then Complete: the model enters play (game_state 1), the cube and the
		// join get fixed joints to each other, the far cube gets none, slot 1 is written and the
		// count is 1.
		Game.Run("wait 0.02", "send UIEvent GreenClicke BtnGreen", "send UIEvent Complete");
		Assert.Equal(1, ObjManager.game_state);
		Assert.Same(cube.GetComponent<Rigidbody>(), join.GetComponent<FixedJoint>().connectedBody);
		Assert.Same(join.GetComponent<Rigidbody>(), cube.GetComponent<FixedJoint>().connectedBody);
		Assert.Null(far.GetComponent<FixedJoint>());
		Assert.True(File.Exists(Save(1)));
		Assert.Equal(1, PlayerPrefs.GetInt("JiMuSaveDateCount"));
		// Complete also frees the blocks for physics: no constraints, gravity on, trigger box off.
		Assert.Equal(RigidbodyConstraints.None, cube.GetComponent<Rigidbody>().constraints);
		Assert.True(cube.GetComponent<Rigidbody>().useGravity);
		Assert.False(cube.GetComponent<JiMuCom>().gb_TriggerBox.activeSelf);

		// Loading slot 1 replaces the current blocks with new ones in the saved order;
		// index_in_objs matches the kinds placed (0, 1, 0).
		ObjManager.LoadSaveDate(1);
		Game.Run("wait 0.02");
		Assert.True(cube == null && join == null);
		var blocks = ObjManager.all_objs_for_save;
		Assert.Equal(new[] { 0, 1, 0 }, blocks.Select(b => b.GetComponent<JiMuCom>().index_in_objs));
		Assert.Equal(new Vector3(4, 0, 0), blocks[2].transform.position);
		Assert.Equal(1, blocks[1].GetComponent<JiMuCom>().index_color_material_texture);
		Assert.Same(blocks[1].GetComponent<JiMuCom>().list_texture[1], blocks[1].GetComponent<Renderer>().material.mainTexture);
		Assert.Same(blocks[0].GetComponent<Rigidbody>(), blocks[1].GetComponent<FixedJoint>().connectedBody);
		// Loaded blocks keep their join, position and colour but are frozen in position and
		// rotation, unlike the freed blocks after Complete.
		Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition, blocks[0].GetComponent<Rigidbody>().constraints);

		// A destroyed block is dropped when the model is completed again, so the reload brings
		// back 2 blocks.
		Object.Destroy(blocks[2]);
		Game.Run("wait 0.02", "send UIEvent Complete");
		ObjManager.LoadSaveDate(1);
		Assert.Equal(2, ObjManager.all_objs_for_save.Count(b => b != null));

		// With slot 1 overwritten by a serialized Hashtable, loading it throws
		// SerializationException instead of building blocks.
		using (FileStream fs = File.Create(Save(1))) new BinaryFormatter().Serialize(fs, new System.Collections.Hashtable { { "x", 1 } });
		Assert.Throws<SerializationException>(() => ObjManager.LoadSaveDate(1));
		Game.Run("key Escape", "wait 0.1");
	}

	[Fact]
	public void SavesAreBrowsedWithArrowsDeletedRenumberedAndEdited()
	{
		Home();
		NewModelSaved(0);
		Game.Run("send UIEvent ReturnHome", "wait 0.1");
		NewModelSaved(1);
		Game.Run("send UIEvent ReturnHome", "wait 0.1");
		NewModelSaved(2);
		// Three saves (blue, green, red) fill slots 1 to 3; slot 1 has no left arrow.
		Game.Run("send UIEvent ReturnHome", "wait 0.1", "send ObjManager ItemButtonClick Slot1", "wait 0.1");
		Assert.Null(Game.Find("LeftArrow"));
		Assert.True(Game.Find("RightArrow") != null);
		// Right moves to slot 2 (green, index 1); two more rights stop at slot 3, the last, where
		// the right arrow is gone.
		Game.Run("send UIEvent RightArrowClick");
		Assert.Equal(2, ObjManager.num_load_save_date);
		Assert.True(Game.Find("LeftArrow") != null && Game.Find("RightArrow") != null);
		Assert.Equal(1, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);
		Game.Run("send UIEvent RightArrowClick", "send UIEvent RightArrowClick");
		Assert.Equal(3, ObjManager.num_load_save_date);
		Assert.Null(Game.Find("RightArrow"));

		// Deleting slot 2 drops the count to 2, removes file 3 and shows slot 1; the red save now
		// sits in slot 2 with texture index 4, so later files are renumbered down.
		Game.Run("send UIEvent LeftArrowClick", "send UIEvent DeleteSaveDate");
		Assert.Equal(2, PlayerPrefs.GetInt("JiMuSaveDateCount"));
		Assert.False(File.Exists(Save(3)));
		Assert.Equal(1, ObjManager.num_load_save_date);
		Game.Run("send UIEvent RightArrowClick");
		Assert.Equal(4, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);

		// Editing slot 1 puts it back in the editor at game_state 0 with the guide at step 10.
		Game.Run("send UIEvent LeftArrowClick", "send UIEvent BtnEditorClick");
		Assert.Equal(1, ObjManager.num_load_save_date);
		Assert.Equal(0, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);
		Assert.Equal(0, ObjManager.game_state);
		Assert.Equal(10, ObjManager.guide_step);
		// Complete on an edited save keeps the count at 2, so it replaces the slot rather than
		// adding one; deleting then leaves 1 save, the red one.
		Game.Run("send UIEvent Complete", "send UIEvent DeleteSaveDate");
		Assert.Equal(1, PlayerPrefs.GetInt("JiMuSaveDateCount"));
		Assert.Equal(4, ObjManager.all_objs_for_save[0].GetComponent<JiMuCom>().index_color_material_texture);
		// Deleting the last save returns to the home scene.
		Game.Run("send UIEvent DeleteSaveDate", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("JiMuSaveDateCount"));
		Assert.Equal("JIMU_HOME", Application.loadedLevelName);
		Game.Run("key Escape", "wait 0.1");
	}

	[Fact]
	public void GuideStepsThroughItsMarksAndVoiceAndResetLeavesIt()
	{
		Home();
		// After 8 seconds in the guide scene, two preset blocks are listed, mark_1 shows and clip
		// 13 plays, logged under its name "guide voice 14".
		string log = Game.Run("load JIMU_GUIDE", "wait 8");
		Guide guide = Game.Get<Guide>("Guide");
		AudioSource voice = guide.GetComponent<AudioSource>();
		Assert.True(ObjManager.is_guiding);
		Assert.Equal(2, ObjManager.all_objs_for_save.Count);
		Assert.True(Game.Find("mark_1") != null);
		Assert.Same(guide.audio_clips[13], voice.clip);
		Assert.Contains("♪ Guide: guide voice 14", log);

		// Setting the scrollbar to 1 moves the guide to step 2 at once; 3 seconds later mark_2
		// replaces mark_1, clip 11 plays and the block area is scrolled to its end.
		Game.Get<Scrollbar>("Scrollbar").value = 1;
		Assert.Equal(2, ObjManager.guide_step);
		Game.Run("wait 3");
		Assert.True(Game.Find("mark_2") != null && Game.Find("mark_1") == null);
		Assert.Same(guide.audio_clips[11], voice.clip);
		Assert.Equal(1, Game.Get<ScrollRect>("ScrollJiMuArea").horizontalNormalizedPosition);

		// The private clip index is set to 8 and clip 8 is replaced by a 15-second clip (15 × 8000
		// samples at 8000 Hz), so it is still playing at 12 seconds.
		Game.Set(guide, "index_audio_play", 8);
		guide.audio_clips[8] = AudioClip.Create("guide voice 9", 15 * 8000, 1, 8000, false);
		log = Game.Run("send UIEvent Complete", "wait 12");
		Assert.True(voice.isPlaying && voice.clip == guide.audio_clips[8]);
		// After 17 seconds in all, the guide file exists, voice 9 was logged only once, the
		// completion tip is off and mark_6 shows.
		log += Game.Run("wait 5");
		Assert.True(File.Exists(Application.persistentDataPath + "\\guide"));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "♪ Guide: guide voice 9"));
		Assert.False(ObjManager.is_play_complete_tip);
		Assert.True(Game.Find("mark_6") != null);

		// ResetAll leaves the guide: the editor scene is back, guiding is off and the Guide object
		// is gone.
		Game.Run("send UIEvent ResetAll", "wait 0.1");
		Assert.Equal("JIMU_GAME", Application.loadedLevelName);
		Assert.False(ObjManager.is_guiding);
		Assert.Null(Game.Find("Guide"));
		Game.Run("key Escape", "wait 0.1");
	}
}

/// <summary>
/// Reads list labels: for each direct child of a GameObject, in child order, the text of the first
/// Text found in that child's subtree.
/// </summary>
static class TextOf
{
	public static string[] GetComponentsInChildrenText(this GameObject go) =>
		Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject.GetComponentInChildren<Text>().text).ToArray();
}

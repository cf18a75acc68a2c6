/*
 * Builds every scene's objects in code and registers one builder per scene name with SceneManager,
 * to run when that level loads. Builders share small helpers: Make creates a named object under an
 * optional parent with the given components, Hidden then deactivates it, Tagged sets a tag, At
 * sets the local position, and Set writes private fields by reflection. Objects used as templates
 * pass through Prefab, which hands them to Host.Prefab before they are stored in a script's field.
 * JiMuGuide reuses JiMuManager and JiMuGame and wires the objects JiMuGame returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GAF.Assets;
using GAF.Core;

namespace Example
{
	// One builder per scene: the objects the scene's scripts reference, find or send to, and nothing else.
	public static class Scenes
	{
		/// <summary>
		/// The names here must match the strings given to Application.LoadLevel, such as "launch"
		/// in Program. The lambdas wrap builders that take arguments or return a value, so each
		/// registration is a plain no-argument call.
		/// </summary>
		public static void Register()
		{
			SceneManager.Register("launch", Launch);
			SceneManager.Register("start", () => Make("PanelStart", null, typeof(PanelStart)));
			SceneManager.Register("Paper_home", PaperHome);
			SceneManager.Register("Paper_game", PaperGame);
			SceneManager.Register("Act_home", ActHome);
			SceneManager.Register("Act_game", ActGame);
			SceneManager.Register(SceneNames.scene_ji_mu_home, () => JiMuManager());
			SceneManager.Register(SceneNames.scene_ji_mu, () => JiMuGame());
			SceneManager.Register(SceneNames.scene_ji_mu_guide, JiMuGuide);
		}

		// ---- helpers ----

		static GameObject Make(string name, GameObject parent, params Type[] comps)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			// An empty comps list gives a bare object; components are added in the order given.
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		static GameObject Hidden(string name, GameObject parent, params Type[] comps)
		{
			GameObject go = Make(name, parent, comps);
			// Deactivating the root hides its children too, so GameObject.Find and the command
			// hierarchy walk skip the whole branch until a script activates it.
			go.SetActive(false);
			return go;
		}

		static GameObject Tagged(string name, string tag, params Type[] comps)
		{
			GameObject go = Make(name, null, comps);
			go.tag = tag;
			return go;
		}

		static GameObject At(GameObject go, float x, float y, float z)
		{
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static GameObject Sprite(string name, GameObject parent, string sprite)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<tk2dSprite>().SetSprite(sprite);
			return go;
		}

		static TextMesh Label(string name, GameObject parent)
		{
			return Make(name, parent).AddComponent<TextMesh>();
		}

		static AudioClip Clip(string name, float seconds)
		{
			// Mono at 8000 samples a second, so Clip("button", 0.2f) has 1600 samples and a
			// 30-second track has 240000.
			return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
		}

		static AudioSource Source(GameObject go, AudioClip clip, bool loop)
		{
			// Each call adds another AudioSource, so one audio object can carry both a looping
			// music source and a clipless effect source.
			AudioSource a = go.AddComponent<AudioSource>();
			a.clip = clip;
			a.loop = loop;
			return a;
		}

		// Private [SerializeField] fields, as the scene file would set them.
		static void Set(object target, params object[] pairs)
		{
			// Pairs alternate field name and value, as in Set(cg, "gb_UIEvent", ui). A name with
			// no matching field on the runtime type makes GetField return null and SetValue throw
			// NullReferenceException, and an odd count throws IndexOutOfRangeException.
			for (int i = 0; i < pairs.Length; i += 2)
				target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, pairs[i + 1]);
		}

		static GameObject Prefab(GameObject go)
		{
			Host.Prefab(go);
			return go;
		}

		static GameObject MainCamera(float x, float y, float z)
		{
			// Tagged "MainCamera" so Camera.main finds it. LookAt aims it at the world origin:
			// straight along +z from (0, 0, -10), tilted down from (0, 6, -10).
			GameObject cam = At(Tagged("Main Camera", "MainCamera", typeof(Camera)), x, y, z);
			cam.transform.LookAt(Vector3.zero);
			return cam;
		}

		// ---- launcher and start ----

		static void Launch()
		{
			// The name must stay AndroidAndUnity, because the Control class sends
			// saveVideoThumbDone to an object by that name after a recording stops.
			GameObject android = Tagged("AndroidAndUnity", "Android");
			AndroidUnityInteraction aui = android.AddComponent<AndroidUnityInteraction>();
			aui.isSDK = true;
			// The child "key" is tagged "unity4" after creation, because Make takes no tag.
			aui.go = Make("key", android);
			aui.go.tag = "unity4";

			GameObject audio = Tagged("Audio", "audio", typeof(AudioListener));
			Seltetra.ItselfAudio ia = audio.AddComponent<Seltetra.ItselfAudio>();
			ia.m_AudioBG = Source(audio, Clip("music", 30), true);
			ia.button = Clip("button", 0.2f);

			// Both start with their collider or renderer disabled, so Look lists the masker as
			// "(hidden)".
			Tagged("locker", "locker", typeof(BoxCollider), typeof(Itself)).GetComponent<BoxCollider>().enabled = false;
			Tagged("masker", "masker", typeof(MeshRenderer), typeof(ItselfMask)).GetComponent<MeshRenderer>().enabled = false;
			Make("KeyMonitor", null, typeof(ItselfKeyMonitor), typeof(PreLoad));
		}

		// ---- Paper ----

		static void PaperHome()
		{
			GameObject home = Make("Panel_Home", null);
			Panel_Home ph = home.AddComponent<Panel_Home>();
			ph.audioInstantiate = PaperAudio();
			ph.p = new GameObject[0];
			ph.panel_select = Hidden("panel_select", home);
			// x is 4 * i - 8, placing button1, button2 and button3 at -4, 0 and 4.
			for (int i = 1; i <= 3; i++) At(Make("button" + i, ph.panel_select), 4 * i - 8, -1, 0);
			ph.role1 = At(Make("role", ph.panel_select, typeof(tk2dSprite)), -5, 2, 0);
			ph.role1.AddComponent<tk2dSpriteAnimator>().defaultClipName = "normal";
			// Counts 5, 8 and 3 give buttons 101-105, 201-208 and 301-303.
			ph.panel_map1 = Map(home, 1, 5, out ph.content1, out ph.map1Buttons);
			ph.panel_map2 = Map(home, 2, 8, out ph.content2, out ph.map2Buttons);
			ph.panel_map3 = Map(home, 3, 3, out ph.content3, out ph.map3Buttons);
			ph.buttonEffect = Sprite("buttonEffect", home, "02");
			ph.buttonBG = Sprite("buttonBG", home, "07");
			ph.buttonBack = Hidden("buttonBack", home, typeof(tk2dSprite));
			ph.product = Make("product", home, typeof(tk2dSprite));
			ph.InstantiateHome = HomeDoor();
		}

		// A scrollable map of project buttons named by number, e.g. 201..208, each with a "lock".
		static GameObject Map(GameObject home, int map, int count, out GameObject content, out GameObject[] buttons)
		{
			GameObject panel = Hidden("panel_map" + map, home);
			tk2dUIScrollableArea area = panel.AddComponent<tk2dUIScrollableArea>();
			area.contentContainer = content = Make("content", panel);
			// Content grows 2.5 per button against 7.68 visible: map 2's eight buttons need 20 and
			// scroll, while map 3's three need 7.5 and fit.
			area.VisibleAreaLength = 7.68f;
			area.ContentLength = count * 2.5f;
			buttons = new GameObject[count];
			for (int i = 0; i < count; i++)
			{
				// The name is map * 100 + i + 1, so map 2's first button is "201". Each button
				// sits 2.5 below the previous one, matching ContentLength.
				buttons[i] = At(Make((map * 100 + i + 1).ToString(), content, typeof(tk2dSprite), typeof(tk2dButton)), 0, -2.5f * i, 0);
				Make("lock", buttons[i], typeof(tk2dSprite));
			}
			return panel;
		}

		static GameObject PaperAudio()
		{
			GameObject a = Tagged("PaperAudio", "audio_paper");
			Paper.ItselfAudio pa = a.AddComponent<Paper.ItselfAudio>();
			pa.m_AudioBG = Source(a, Clip("paper music", 30), true);
			// This second source starts with no clip and does not loop, unlike the music source.
			pa.m_AudioEffect = Source(a, null, false);
			pa.win = Clip("win", 1);
			pa.buttonPress = Clip("button", 0.2f);
			pa.smile = Clip("smile", 1);
			// Two slots, both null.
			pa.effects = new AudioClip[2];
			return Prefab(a);
		}

		// The home's door scene: two doors, the white flash and its own tk2d camera.
		static GameObject HomeDoor()
		{
			GameObject root = Make("InstantiateHome", null);
			InstantiateHome ih = root.AddComponent<InstantiateHome>();
			ih.panel_door = At(Make("panel_door", root, typeof(tk2dSprite)), 0, -1, 0);
			ih.door1 = At(Make("door1", ih.panel_door, typeof(tk2dSprite)), -1.5f, 0, 0);
			ih.door2 = At(Make("door2", ih.panel_door, typeof(tk2dSprite)), 1.5f, 0, 0);
			ih.panel_bg = Make("panel_bg", root, typeof(tk2dSprite));
			ih.role1 = Make("role", root, typeof(tk2dSprite));
			ih.role1.AddComponent<tk2dSpriteAnimator>().defaultClipName = "normal";
			ih.white = Make("white", root);
			// Fully transparent white, so the flash object starts invisible.
			ih.white.AddComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
			// Six markers p1..p6 at y = i - 3, running from -2 to 3.
			ih.p = Enumerable.Range(1, 6).Select(i => At(Make("p" + i, root, typeof(tk2dSprite)), 0, i - 3, 0)).ToArray();
			ih.camera = At(Make("camera", root, typeof(tk2dCamera)), 0, 0, -10).GetComponent<tk2dCamera>();
			return Prefab(root);
		}

		static void PaperGame()
		{
			MainCamera(0, 0, -10);
			GameObject panel = Make("PanelGame", null);
			PanelGame pg = panel.AddComponent<PanelGame>();
			pg.bg = Make("bg", panel, typeof(tk2dSprite));
			pg.bgIner = Make("bgIner", pg.bg, typeof(tk2dSprite));
			pg.buttonPre = Sprite("buttonPre", panel, "11");
			pg.buttonNext = Sprite("buttonNext", panel, "05");
			pg.movieClip = Make("movie", panel).AddComponent<GAFMovieClip>();
			GAFAnimationAsset asset = ScriptableObject.CreateInstance<GAFAnimationAsset>();
			// The clip's asset lists sequences action1 through action6 and nothing more.
			for (int i = 1; i <= 6; i++) asset.sequenceNames.Add("action" + i);
			pg.movieClip.asset = asset;

			GameObject win = Make("win", null, typeof(tk2dSprite), typeof(tk2dCameraAnchor));
			win.AddComponent<tk2dSpriteAnimator>().defaultClipName = "an1";
			// Only the child "p" starts inactive; "s" and "light" are active.
			Hidden("p", win, typeof(tk2dSprite));
			Make("s", win, typeof(tk2dSprite));
			Make("light", win, typeof(tk2dSprite));
			pg.winInstantiate = Prefab(win);
		}

		// ---- Act ----

		static void ActHome()
		{
			GameObject home = Make("PanelHome", null);
			PanelHome ph = home.AddComponent<PanelHome>();
			GameObject a = Tagged("ActAudio", "audio_act");
			Act.ItselfAudio aa = a.AddComponent<Act.ItselfAudio>();
			aa.m_AudioBG = Source(a, Clip("act music", 30), true);
			aa.m_AudioEffects = Source(a, null, false);
			aa.win = Clip("win", 1);
			aa.next = Clip("next", 0.3f);
			aa.buttonPress = Clip("button", 0.2f);
			// Thirteen slots, all null.
			aa.effects = new AudioClip[13];
			ph.audioInstantiate = Prefab(a);
			ph.bgUp = Make("bgUp", home, typeof(tk2dSprite), typeof(tk2dCameraAnchor));
			ph.bgDown = Make("bgDown", home, typeof(tk2dSprite), typeof(tk2dCameraAnchor));
			ph.panel_button = At(Make("panel_button", home), 0, -2, 0);
			ph.buttonBG = Make("buttonBG", ph.panel_button, typeof(tk2dSprite));
			ph.buttonEffect = Make("buttonEffect", ph.panel_button, typeof(tk2dSprite));

			// The hint and video panels are separate hidden roots, reached from the home panel
			// through ph.panel_hint and ph.panel_video.
			GameObject hintPanel = Hidden("PanelHint", null);
			PanelHint hint = hintPanel.AddComponent<PanelHint>();
			hint.hint = At(Make("hint", hintPanel, typeof(tk2dSprite)), 0, 1.5f, 0);
			hint.t1 = Label("t1", hint.hint).gameObject;
			hint.t2 = Label("t2", hint.hint).gameObject;
			hint.t3 = Label("t3", hint.hint).gameObject;
			hint.down = At(Make("down", hintPanel), 0, -2.5f, 0);
			hint.button2 = Make("button2", hint.down, typeof(tk2dSprite));
			hint.button3 = Make("button3", hint.down, typeof(tk2dSprite));
			hint.button4 = Make("button4", hint.down, typeof(tk2dSprite));
			hint.arrow = Make("arrow", hint.button2, typeof(tk2dSprite));
			hint.panel_home = home;
			ph.panel_hint = hintPanel;

			GameObject videoPanel = Hidden("PanelVideo", null);
			PanelVideo pv = videoPanel.AddComponent<PanelVideo>();
			pv.panel_scorll = Make("scroll", videoPanel);
			pv.content = Make("content", pv.panel_scorll);
			pv.panel_scorll.AddComponent<tk2dUIScrollableArea>().contentContainer = pv.content;
			pv.tileInstantiate = VideoTile();
			ph.panel_video = videoPanel;
		}

		static GameObject VideoTile()
		{
			GameObject tile = Make("tile", null, typeof(tk2dSlicedSprite));
			Make("buttonPlay", tile, typeof(tk2dSprite), typeof(tk2dUIItem));
			Make("buttonDelete", tile, typeof(tk2dSprite), typeof(tk2dUIItem));
			// Each of all, right, skip and over is a sprite object with a same-named TextMesh
			// child, giving two objects per name.
			foreach (string n in new[] { "all", "right", "skip", "over" }) Label(n, Make(n, tile, typeof(tk2dSprite)));
			GameObject k = Make("k", tile);
			k.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(300, 200);
			Make("image", k, typeof(SpriteRenderer));
			return Prefab(tile);
		}

		static void ActGame()
		{
			MainCamera(0, 0, -10);
			GameObject cameraView = Make("MyWebCamera", null, typeof(MeshRenderer), typeof(MyWebCamera));

			GameObject timerGo = At(Make("MyTimer", null), 0, 3.5f, 0);
			MyTimer timer = timerGo.AddComponent<MyTimer>();
			timer.textMesh = timerGo.AddComponent<TextMesh>();
			// coutDownPic is the "number" child; its parent "Countdown" is a root object with no
			// script.
			timer.coutDownPic = Make("number", Make("Countdown", null), typeof(tk2dSprite));

			GameObject boardGo = Make("MyBoard", null);
			MyBoard board = boardGo.AddComponent<MyBoard>();
			// board.sprite is the inner "sprite" object, not its "picture" parent at y 0.5.
			board.sprite = Make("sprite", At(Make("picture", boardGo), 0, 0.5f, 0), typeof(SpriteRenderer));
			board.question = Label("question", boardGo).gameObject;
			board.answer = At(Label("answer", boardGo).gameObject, 0, -3, 0);
			Make("label", board.answer, typeof(tk2dSprite));
			board.bgUP = Make("bgUP", boardGo, typeof(tk2dSprite), typeof(tk2dCameraAnchor));
			board.lightDown = Make("lightDown", boardGo);
			for (int i = 1; i <= 6; i++) Make(i.ToString(), board.lightDown, typeof(tk2dSprite));
			// The timer object is shared: MyBoard gets it here and PanelControl gets it as
			// pc.timer.
			board.myTimer = timerGo;

			GameObject changeGo = Make("PanelChange", null);
			changeGo.AddComponent<PanelChange>().content = Make("content", changeGo, typeof(tk2dSprite));

			GameObject videoGo = Make("MyVideo", null);
			MyVideo video = videoGo.AddComponent<MyVideo>();
			video.p1 = At(Make("p1", videoGo), -3, 2, 0);
			video.p4 = At(Make("p4", videoGo), 3, -2, 0);

			GameObject doneGo = Make("PanelDone", null);
			PanelDone done = doneGo.AddComponent<PanelDone>();
			done.bg = Make("bg", doneGo, typeof(tk2dSprite));
			done.content = Make("content", doneGo);
			done.kuang = Make("kuang", done.content);
			done.kuang.AddComponent<tk2dSlicedSprite>().dimensions = new Vector2(300, 200);
			done.video = Make("video", done.kuang, typeof(SpriteRenderer));
			done.crown = Make("crown", done.kuang, typeof(tk2dSprite));
			done.allText = Label("all", done.content);
			done.rightText = Label("right", done.content);
			done.overtimeText = Label("overtime", done.content);
			done.skipText = Label("skip", done.content);
			// The done panel reuses MyVideo's p1 and p4 markers at (-3, 2) and (3, -2) instead of
			// making its own.
			done.p1 = video.p1;
			done.p4 = video.p4;
			done.centerGo = Make("center", done.content);
			done.buttonPlay = Make("buttonPlay", done.content, typeof(tk2dSprite));
			done.buttonSave = Make("buttonSave", done.content, typeof(tk2dSprite));
			done.buttonShare = Make("buttonShare", done.content, typeof(tk2dSprite));

			GameObject control = Make("PanelControl", null);
			PanelControl pc = control.AddComponent<PanelControl>();
			pc.video = cameraView;
			pc.timer = timerGo;
			pc.acceleration = Make("MyAccelerometer", null, typeof(MyAccelerometer));
			pc.panelChange = changeGo;
			pc.panelDone = doneGo;
			pc.buttonPause = Make("buttonPause", control, typeof(tk2dSprite), typeof(tk2dButton));
		}

		// ---- JiMu ----

		static readonly string[] colours = { "Blue", "Green", "Powder", "Orange", "Red", "Yellow" };

		static GameObject JiMuManager()
		{
			GameObject go = Make("ObjManager", null, typeof(AudioSource));
			ObjManager om = go.AddComponent<ObjManager>();
			// Each block's place in objs equals the kind passed to Block, which Block stores as
			// index_in_objs. Reordering this array without changing the kinds breaks that match.
			om.objs = new[] { Prefab(Block("Cube", null, 0)), Prefab(Block("Join", null, 1)), Prefab(Block("Turn", null, 2)) };
			om.texture_cursor = new Texture2D(32, 32);
			om.clip_bmg = Clip("block music", 30);
			om.clip_an_niu = Clip("button", 0.2f);
			om.clip_fang_zhi_ji_mu = Clip("place block", 0.3f);
			om.clip_UI_ji_mu = Clip("block ui", 0.3f);
			om.clip_xuan_ze_yan_se = Clip("choose colour", 0.3f);
			om.clip_guide_tip = Clip("guide tip", 1);
			om.wellcome_clip = Clip("welcome", 2);
			GameObject slot = Make("Slot", null);
			Make("Text", slot, typeof(Text));
			// The Slot prefab, a root with a Text child, is the save-list item; its copies named
			// "Slot(Clone)" are what commands address as Slot1, Slot2 and so on. list_save_date is
			// the "Content" child of a root "SaveList".
			Set(om, "list_save_date", Make("Content", Make("SaveList", null)), "ui_item", Prefab(slot), "error_tip", Hidden("error_tip", null));
			return go;
		}

		// A block: kind 0 has six joint points (one facing down) and a trigger box, 1 is a join block
		// with its "end", 2 carries a turning part.
		static GameObject Block(string name, GameObject parent, int kind)
		{
			GameObject b = Make(name, parent, typeof(MeshRenderer), typeof(BoxCollider), typeof(Animator));
			JiMuCom jc = b.AddComponent<JiMuCom>();
			b.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
			jc.index_in_objs = kind;
			jc.radius = 1;
			jc.is_join_obj = kind == 1;
			// Index order gives point0 facing up and point1 facing down, the one joint point that
			// faces down.
			Vector3[] dirs = { Vector3.up, -Vector3.up, Vector3.right, -Vector3.right, Vector3.forward, -Vector3.forward };
			// Join blocks get an empty point list; cubes and turning blocks get all six.
			jc.my_points = kind == 1 ? new Transform[0] : dirs.Select((d, i) =>
			{
				GameObject p = Make("point" + i, b, typeof(MeshRenderer));
				// Each point sits half a unit out on its face (point0 at (0, 0.5, 0)), with its up
				// axis turned along the outward direction.
				p.transform.localPosition = d * 0.5f;
				p.transform.up = d;
				return p.transform;
			}).ToArray();
			if (kind == 1) At(Make("end", b), 0, -0.5f, 0);
			if (kind == 2)
			{
				jc.gb_turn = At(Make("gb_turn", b, typeof(MeshRenderer)), 0, 0.5f, 0);
				jc.index_axis = 1;
			}
			if (kind == 0) jc.gb_TriggerBox = Make("gb_TriggerBox", b, typeof(BoxCollider), typeof(TriggerBox));
			// One 64x64 texture per entry of colours, six in all, in the same order as the colour
			// buttons built in JiMuGame.
			jc.list_texture = colours.Select(c => new Texture2D(64, 64)).ToArray();
			jc.list_tf_turn_point = new Transform[0];
			jc.gb_face_normal = new GameObject[0];
			jc.list_other_ji_mu = new List<Transform>();
			return b;
		}

		// The model scene: main camera with its pivot, the intro camera and the UI.
		static GameObject[] JiMuGame()
		{
			// The camera at (0, 6, -10) looks down at the origin, where its "center" pivot object
			// is made.
			GameObject cam = MainCamera(0, 6, -10);
			cam.AddComponent<JiMuCamera>().center = Make("center", null);

			GameObject ui = Make("UIEvent", null);
			UIEvent ue = ui.AddComponent<UIEvent>();
			GameObject editor = Make("EditorUI", ui);
			GameObject game = Make("GameUI", ui);
			GameObject area = Make("ScrollJiMuArea", game, typeof(Animator));
			GameObject bar = Make("Scrollbar", area, typeof(Scrollbar));
			GameObject colourButtons = Make("Colours", game);
			// One Image button per colour, BtnBlue through BtnYellow; buttons[4] is BtnRed, which
			// carries the OutLine child.
			GameObject[] buttons = colours.Select(c => Make("Btn" + c, colourButtons, typeof(Image))).ToArray();
			GameObject outline = Make("OutLine", buttons[4], typeof(Image));
			Set(ue, "gb_EidtorUI", editor, "gb_GameUI", game,
				"gb_RightArrow", Make("RightArrow", editor, typeof(Image)), "gb_LeftArrow", Make("LeftArrow", editor, typeof(Image)),
				"gb_color_out_line", outline, "gb_ScrollbarDragUI", bar,
				"gb_LeftScrollArrow", Make("LeftScrollArrow", area, typeof(Image)),
				"gb_RightScrollArrow", Hidden("RightScrollArrow", area, typeof(Image), typeof(Animator)),
				"gb_ScrollJiMuArea", area);
			ue.gb_BtnComplete = Hidden("BtnComplete", game, typeof(Image));
			ue.gb_BtnReset = Hidden("BtnReset", game, typeof(Image));

			GameObject cg = Make("CGCamera", null, typeof(Camera));
			Set(cg.AddComponent<CGCamera>(), "gb_UIEvent", ui);
			// The order is relied on: JiMuGuide reads element 0 as the scroll area and element 1
			// as the scrollbar.
			return new[] { area, bar, colourButtons };
		}

		// The guide: the model scene plus the guide's marks, finger, voice and demo blocks; opened
		// from the editor it brings its own ObjManager.
		static void JiMuGuide()
		{
			// Checks by name, so an active ObjManager that is already present is reused instead of
			// built twice.
			if (GameObject.Find("ObjManager") == null) JiMuManager();
			GameObject[] game = JiMuGame();
			GameObject go = Make("Guide", null, typeof(AudioSource));
			Guide g = go.AddComponent<Guide>();
			GameObject canvas = Make("GuideCanvas", null, typeof(CanvasScaler));
			g.canvasScaler = canvas.GetComponent<CanvasScaler>();
			g.canvasScaler.referenceResolution = new Vector2(1334, 750);
			// mark_i goes to marks[i - 1]; all eight start hidden.
			GameObject[] marks = Enumerable.Range(1, 8).Select(i => Hidden("mark_" + i, canvas, typeof(Image))).ToArray();
			g.mark_1 = marks[0]; g.mark_2 = marks[1]; g.mark_3 = marks[2]; g.mark_4 = marks[3];
			g.mark_5 = marks[4]; g.mark_6 = marks[5]; g.mark_7 = marks[6]; g.mark_8 = marks[7];
			g.mark_all = Hidden("mark_all", canvas, typeof(Image));
			GameObject finger = Hidden("Finger", canvas, typeof(Image), typeof(Animator));
			Make("Click", finger, typeof(Image), typeof(Animator));
			g.tf_finger = finger.transform;
			g.tf_scrollbar = game[1].transform;
			g.scrollRectArea = game[0].AddComponent<ScrollRect>();
			// Fourteen clips whose length is 1 + i % 2 seconds: odd numbers last 2 seconds, even
			// ones 1.
			g.audio_clips = Enumerable.Range(1, 14).Select(i => Clip("guide voice " + i, 1 + i % 2)).ToArray();
			g.gb_ui_wheel = Make("ui_wheel", canvas, typeof(RectTransform));
			g.gb_wheel_target_position = At(Make("wheel_target", null), 2, 0, 0);
			g.gb_click_xie_xing = At(Make("xie_xing", null), -2, 0, 0);
			g.gb_color_btn = Hidden("color_btn", canvas, typeof(Image));
			g.gb_click_camera = Hidden("click_camera", canvas, typeof(Image));
			g.DemoGB = Make("DemoGB", null);
			// The demo cube's centre is at y 0.5 and the turning block's at 1.5, one unit above.
			At(Block("DemoCube", g.DemoGB, 0), 0, 0.5f, 0);
			At(Block("DemoTurn", g.DemoGB, 2), 0, 1.5f, 0);
		}
	}
}

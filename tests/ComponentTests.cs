/*
 * Checks single components in isolation on bare objects built by Make, letting each one start up
 * with short Game.Run waits before asserting on its renderer, sprite, camera or lists. One test
 * instead plays a whole example run and checks that the section scenes appear in order. Tests that
 * change shared state, such as screen size, loaded scene or registered scenes, put it back at the
 * end so the next test starts from the start screen and a 1920 by 1080 screen.
 */
using System.Collections.Generic;
using GAF.Core;
using GAF.Demo;
using GAF.Objects;
using GAFInternal.Assets;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
	public ComponentTests() { Game.Boot(); }

	/// <summary>
	/// With a null parent the object stays at the root. Otherwise SetParent keeps its world pose.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	[Fact]
	public void ExampleRunReachesEachSectionsHomeAndBack()
	{
		string output = Game.RunExample(System.IO.Path.Combine(Game.Data, "run"),
			"send PanelStart onButton1", "wait 1", "key Escape", "wait 0.5",
			"send PanelStart onButton2", "wait 1", "key Escape", "wait 0.5",
			"send PanelStart onButton3", "wait 1", "key Escape", "wait 0.5", "look");
		// at moves one past each match, so the scenes must appear in this order. A missing scene
		// makes IndexOf return -1 and at 0, which fails the check and names the scene.
		int at = 0;
		foreach (string scene in new[] { "launch", "start", "Paper_home", "start", "Act_home", "start", "JIMU_HOME", "start" })
			Assert.True((at = output.IndexOf("== scene " + scene + " ==", at) + 1) > 0, scene);
		// The closing look has to report start, and no exception may appear anywhere in the run.
		Assert.Contains("-- start --\n", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void SortOrdersPutTextAndParticlesOnTheirLayer()
	{
		GameObject text = Make("text");
		text.AddComponent<TextMesh>();
		text.AddComponent<MeshRenderer>();
		text.AddComponent<SortOrder>().sortOrder = 5;
		GameObject par = Make("par");
		SortOrderPar sp = par.AddComponent<SortOrderPar>();
		var all = new List<GameObject> { par };
		sp.child1 = Make("c1", par); sp.child2 = Make("c2", par); sp.child3 = Make("c3", par);
		all.AddRange(new[] { sp.child1, sp.child2, sp.child3 });
		foreach (GameObject g in all) { g.AddComponent<ParticleEmitter>(); g.AddComponent<MeshRenderer>(); }
		// The short wait lets the new components start before their effect is read.
		Game.Run("wait 0.02");
		Assert.Equal(5, text.GetComponent<Renderer>().sortingOrder);
		// Changing the field alone is not enough: onDraw applies the new value to the renderer.
		text.GetComponent<SortOrder>().sortOrder = 7;
		text.GetComponent<SortOrder>().onDraw();
		Assert.Equal(7, text.GetComponent<Renderer>().sortingOrder);
		// SortOrderPar puts its own renderer and each of its three children on order 10, and the
		// stop and play messages switch emitting for all four.
		Assert.All(all, g => Assert.Equal(10, g.GetComponent<Renderer>().sortingOrder));
		par.SendMessage("stop");
		Assert.All(all, g => Assert.False(g.GetComponent<ParticleEmitter>().emit));
		par.SendMessage("play");
		Assert.All(all, g => Assert.True(g.GetComponent<ParticleEmitter>().emit));
		Object.Destroy(text); Object.Destroy(par);
	}

	[Fact]
	public void BackgroundTakesTheTabletPictureOnlyOnNearSquareScreens()
	{
		Sprite wide = Sprite.Create(new Texture2D(16, 9), new Rect(0, 0, 16, 9), new Vector2(0.5f, 0.5f));
		Sprite tablet = Sprite.Create(new Texture2D(4, 3), new Rect(0, 0, 4, 3), new Vector2(0.5f, 0.5f));
		GameObject bg = Make("bg");
		bg.AddComponent<Image>();
		BackGroundImage b = bg.AddComponent<BackGroundImage>();
		Game.Set(b, "sprite_bg", wide);
		Game.Set(b, "sprite_bg_ipad", tablet);
		// bg2 is cloned while the screen is still 1920 by 1080, about 1.78 wide to tall. bg3 is
		// cloned from it after the switch to 1024 by 768, about 1.33, and picks the tablet sprite,
		// so each instance chooses its sprite when it starts.
		GameObject bg2 = Object.Instantiate(bg);
		Game.Run("wait 0.02");
		Assert.Same(wide, bg.GetComponent<Image>().sprite);
		Screen.width = 1024; Screen.height = 768;
		try
		{
			GameObject bg3 = Object.Instantiate(bg2);
			Game.Run("wait 0.02");
			Assert.Same(tablet, bg3.GetComponent<Image>().sprite);
			Object.Destroy(bg3);
		}
		finally { Screen.width = 1920; Screen.height = 1080; }
		Object.Destroy(bg); Object.Destroy(bg2);
	}

	[Fact]
	public void MaskShowsAndHidesTheMasker()
	{
		PanelMask.getInstance().maskAll();
		Assert.True(GameObject.FindGameObjectWithTag("masker").GetComponent<MeshRenderer>().enabled);
		PanelMask.getInstance().unMaskAll();
		Assert.False(GameObject.FindGameObjectWithTag("masker").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void TriggerBoxFollowsItsBlockAndListsNeighboursInAndOut()
	{
		// The third start button leads to the block scene, and ObjManager.jimu is read only after
		// that scene has been entered.
		Game.Run("load start", "wait 0.1", "send PanelStart onButton3", "wait 0.1");
		GameObject a = Object.Instantiate(ObjManager.jimu[0]), b = Object.Instantiate(ObjManager.jimu[0]);
		GameObject box = a.GetComponent<JiMuCom>().gb_TriggerBox;
		Assert.Equal(LayerMask.NameToLayer("TriggerBox"), box.layer);
		a.transform.position = new Vector3(3, 0, 0);
		// After one short wait the trigger box has moved with its block to (3, 0, 0).
		Game.Run("wait 0.02");
		Assert.Equal(new Vector3(3, 0, 0), box.transform.position);
		// Trigger enter and exit with the other block's box add that block's transform to
		// list_other_ji_mu and remove it again.
		box.SendMessage("OnTriggerEnter", b.GetComponent<JiMuCom>().gb_TriggerBox.GetComponent<Collider>());
		Assert.Equal(new[] { b.transform }, a.GetComponent<JiMuCom>().list_other_ji_mu);
		box.SendMessage("OnTriggerExit", b.GetComponent<JiMuCom>().gb_TriggerBox.GetComponent<Collider>());
		Assert.Empty(a.GetComponent<JiMuCom>().list_other_ji_mu);
		Game.Run("key Escape", "wait 0.1");
	}

	[Fact]
	public void GafReloadSwitchesProbesAndShadowsOffAndTheBakedControllerTakesTheNewMesh()
	{
		GAFMovieClip clip = Make("clip").AddComponent<GAFMovieClip>();
		Renderer r = clip.GetComponent<GAFObjectsManager>().cachedRenderer;
		r.useLightProbes = r.receiveShadows = true;
		r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		// reload switches off light probes, both shadow settings and reflection probes on the
		// clip's cached renderer.
		clip.reload();
		Assert.False(r.useLightProbes || r.receiveShadows);
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, r.shadowCastingMode);
		Assert.Equal(UnityEngine.Rendering.ReflectionProbeUsage.Off, r.reflectionProbeUsage);

		GAFBakedObjectController controller = Make("baked").AddComponent<GAFBakedObjectController>();
		Mesh mesh = new Mesh();
		// The baked controller hands the mesh it is given to its MeshCollider as sharedMesh.
		controller.updateToState(mesh, null);
		Assert.Same(mesh, controller.GetComponent<MeshCollider>().sharedMesh);
		Object.Destroy(clip.gameObject); Object.Destroy(controller.gameObject);
	}

	[Fact]
	public void GafDelegateCreatorBindsTheLoadersAndTheStaticOneAsserts()
	{
		// Init has to run before DelegateCreator binds a method by name on the loader.
		GAFCustomDelegateCreator.Init();
		GAFCustomResourceLoader loader = Make("loader").AddComponent<GAFCustomResourceLoader>();
		GAFTexturesResourceInternal atlas = ScriptableObject.CreateInstance<GAFTexturesResourceInternal>();
		atlas.name = "atlas_1";
		// Game.Field reaches the loader's private preload list, where lookups find atlases by name
		// and give null for a name that is not listed.
		Game.Field<List<GAFTexturesResourceInternal>>(loader, "PreloadedResources").Add(atlas);
		var find = GAFCustomResourceDelegate.DelegateCreator(loader, "getResource");
		Assert.Same(atlas, find("atlas_1"));
		Assert.Null(find("atlas_2"));
		var staticFind = GAFCustomResourceDelegate.StaticDelegateCreator("GAF.Demo.GAFCustomStaticResourceLoader", "getResource");
		int mark = Game.Mark();
		// The static loader logs that it works only in the editor and returns null.
		Assert.Null(staticFind("atlas_1"));
		Assert.Contains("GAFCustomStaticResourceLoader::getResource - is supposed to work only in editor", Game.Since(mark));
		Object.Destroy(loader.gameObject);
	}

	[Fact]
	public void GafSceneControllerReturnsToMainOnAClickElsewhere()
	{
		// The Main scene is built on demand by this registration, with a GAFSceneController in it.
		SceneManager.Register("Main", () => new GameObject("demo").AddComponent<GAFSceneController>());
		Game.Run("load start", "wait 0.1");
		Make("controller").AddComponent<GAFSceneController>();
		Game.Run("wait 0.1");
		Assert.Equal("start", Application.loadedLevelName);
		// A mouse release on the start scene loads Main. A second release inside Main loads no
		// scene.
		Host.MouseUp(0);
		Game.Run("wait 0.1");
		Assert.Equal("Main", Application.loadedLevelName);
		Host.MouseUp(0);
		Assert.DoesNotContain("== scene", Game.Run("wait 0.1"));
		// Loads start again for the tests that follow.
		Game.Run("load start", "wait 0.1");
	}

	[Fact]
	public void PanelSelectHardPackageCheckFailsOnThisMachine()
	{
		GameObject panel = Make("select");
		panel.AddComponent<tk2dButton>().buttonDownSprite = "package";
		PanelSelectHard ps = panel.AddComponent<PanelSelectHard>();
		ps.ca = Make("camera");
		ps.ca.AddComponent<tk2dCamera>();
		ps.timer2 = Make("timer2");
		Game.Run("wait 0.02");
		// The panel moves the camera to (0, 10, -10) and turns its background black.
		Assert.Equal(new Vector3(0, 10, -10), ps.ca.transform.position);
		Assert.Equal(Color.black, ps.ca.GetComponent<Camera>().backgroundColor);
		// A destroyed object is checked with == null because only UnityEngine.Object's == operator
		// makes it equal to null. The reference itself is not null, so Assert.Null would fail.
		Assert.True(ps.timer2 == null);
		Object.Destroy(panel); Object.Destroy(ps.ca);
	}
}

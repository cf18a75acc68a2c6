/*
 * Turns each typed line into one action on the running game. Run echoes the line, splits it on
 * spaces and tabs, then dispatches on the verb joined with the word count, so a known verb with
 * the wrong number of arguments prints the usage. Most actions set input, send a message, press a
 * button or load a level, then call Host.Frame once. Send converts its optional argument by
 * reflection on the target's components. Find, Hierarchy and Walk list active objects depth-first,
 * both for Send's object arguments and for Look's printout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;

namespace Example
{
	// The player's typed input, one command a line.
	public static class Commands
	{
		const string Usage = "commands: key NAME | send OBJECT METHOD [ARG] | press OBJECT | tilt X Y Z | touch on|off | wait SECONDS | load SCENE | look";
		/// <summary>
		/// Parsing with the invariant culture makes "0.5" read as one half whatever the machine's
		/// locale.
		/// </summary>
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static void Run(string line)
		{
			Console.WriteLine("> " + line);
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// A blank or whitespace-only line stops here after the echo, which also keeps w[0]
			// valid below.
			if (w.Length == 0) return;
			try
			{
				Run(w);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				// Caught failures include an unknown KeyCode name or "abc" given as a number;
				// other exception types reach the caller.
				Console.WriteLine(Usage);
			}
		}

		static void Run(string[] w)
		{
			// The switch key joins verb and word count, so "send Obj Method 3" becomes "send/4";
			// verbs match case-sensitively.
			switch (w[0] + "/" + w.Length)
			{
				case "key/2": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Host.Frame(); break;
				case "send/3": case "send/4": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
				case "press/2": Press(w[1]); break;
				case "tilt/4": Input.acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3])); Host.Frame(); break;
				// Only the word "on" gives one default touch; any other word clears the touches.
				case "touch/2": Input.touches = w[1] == "on" ? new Touch[1] : new Touch[0]; Host.Frame(); break;
				case "wait/2": Host.Wait(F(w[1])); break;
				case "load/2": Application.LoadLevel(w[1]); Host.Frame(); break;
				case "look/1": Look(); break;
				default: Console.WriteLine(Usage); break;
			}
		}

		static float F(string s) { return float.Parse(s, Inv); }

		static void Send(string objectName, string method, string arg)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) { Console.WriteLine("no active object " + objectName); return; }
			if (arg == null) go.SendMessage(method);
			else
			{
				// Picks the first one-parameter method of that name, public or not, across the
				// object's MonoBehaviours in component order. Its parameter type decides how the
				// text is converted, and with no such method the raw string is sent.
				MethodInfo m = go.GetComponents<MonoBehaviour>()
					.SelectMany(c => c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				object value = m == null ? arg : Arg(arg, m.GetParameters()[0].ParameterType);
				// Null comes only from Arg's Unity-object branch, when no object or component
				// matches; the command then stops without a frame.
				if (value == null) { Console.WriteLine("no active object " + arg); return; }
				go.SendMessage(method, value);
			}
			Host.Frame();
		}

		static object Arg(string arg, Type t)
		{
			if (t == typeof(int)) return int.Parse(arg, Inv);
			if (t == typeof(float)) return F(arg);
			if (t == typeof(bool)) return bool.Parse(arg);
			if (t.IsEnum) return Enum.Parse(t, arg, true);
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t)) return arg;
			GameObject go = Find(arg);
			// A GameObject parameter gets the found object itself, and a missing object gives null
			// for every Unity-object type.
			if (go == null || t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			// A component on the object itself comes first, then the generic
			// GetComponentInChildren<T>(), built by reflection because the type is known only at
			// run time.
			return go.GetComponent(t) ?? typeof(GameObject).GetMethod("GetComponentInChildren", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
		}

		// The active object of that name; "Slot1" is the first active "Slot" or "Slot(Clone)".
		static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			// The lazy prefix leaves every trailing digit to group 2: "Slot12" splits into "Slot"
			// and 12, and "201" into an empty prefix and 201.
			Match m = Regex.Match(name, @"^(.*?)(\d+)$");
			if (go != null || !m.Success) return go;
			string b = m.Groups[1].Value;
			// For "Slot3" with no object of that exact name, two matches are skipped and the third
			// active "Slot" or "Slot(Clone)" in hierarchy order is returned; "Slot0" skips none.
			return Hierarchy().Select(e => e.Key).Where(o => o.name == b || o.name == b + "(Clone)")
				.Skip(int.Parse(m.Groups[2].Value) - 1).FirstOrDefault();
		}

		static void Press(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) { Console.WriteLine("no active object " + name); return; }
			tk2dButton b = go.GetComponent<tk2dButton>();
			tk2dUIItem i = go.GetComponent<tk2dUIItem>();
			if (b != null) b.Press();
			else if (i != null) i.Click();
			else { Console.WriteLine(name + " is not a button"); return; }
			Host.Frame();
		}

		// Active objects in hierarchy order with their depth.
		static IEnumerable<KeyValuePair<GameObject, int>> Hierarchy()
		{
			foreach (GameObject root in Host.Objects().Where(o => o.transform.parent == null))
				foreach (var e in Walk(root.transform, 0)) yield return e;
		}

		static IEnumerable<KeyValuePair<GameObject, int>> Walk(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) yield break;
			yield return new KeyValuePair<GameObject, int>(t.gameObject, depth);
			for (int i = 0; i < t.childCount; i++)
				foreach (var e in Walk(t.GetChild(i), depth + 1)) yield return e;
		}

		// What a player sees: one line per active object.
		public static void Look()
		{
			Console.WriteLine("-- " + Application.loadedLevelName + " --");
			foreach (var e in Hierarchy())
			{
				GameObject go = e.Key;
				var s = new List<string> { new string(' ', 2 * e.Value) + go.name };
				TextMesh tm = go.GetComponent<TextMesh>();
				Text tx = go.GetComponent<Text>();
				tk2dBaseSprite sp = go.GetComponent<tk2dBaseSprite>();
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				Animator an = go.GetComponent<Animator>();
				tk2dSpriteAnimator ta = go.GetComponent<tk2dSpriteAnimator>();
				GAFMovieClip gaf = go.GetComponent<GAFMovieClip>();
				Renderer r = go.GetComponent<Renderer>();
				Camera cam = go.GetComponent<Camera>();
				if (tm != null) s.Add("\"" + tm.text.Replace("\n", "\\n") + "\"");
				if (tx != null) s.Add("\"" + tx.text.Replace("\n", "\\n") + "\"");
				if (sp != null && sp.CurrentSpriteName != null) s.Add("sprite " + sp.CurrentSpriteName);
				if (sr != null && sr.sprite != null) s.Add("picture " + Size(sr.sprite.texture));
				if (an != null && an.CurrentState != null) s.Add("animation " + an.CurrentState);
				if (ta != null && ta.CurrentClip != null) s.Add("animation " + ta.CurrentClip.name);
				if (gaf != null && gaf.currentSequenceName != null) s.Add("sequence " + gaf.currentSequenceName);
				// Sprite renderers are left out because their image is already reported as
				// "picture"; other renderers print their main texture size, such as "texture
				// 64x64".
				if (r != null && !(r is SpriteRenderer) && r.material != null && r.material.mainTexture != null) s.Add("texture " + Size(r.material.mainTexture));
				if (r != null && !r.enabled) s.Add("(hidden)");
				if (cam != null) s.Add("camera depth " + cam.depth.ToString(Inv) + " at " + V(go.transform.position));
				Console.WriteLine(string.Join("  ", s));
			}
		}

		static string Size(Texture t) { return t.width + "x" + t.height; }

		static string V(Vector3 v) { return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }
	}
}

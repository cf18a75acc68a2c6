// Stand-in for DOTween (DG.Tweening): one tween on a transform, and the hidden driver that steps every tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	/// <summary>
	/// These enums hold only some of DOTween's values: DOTween also has the axis-add rotate modes,
	/// Incremental loops and many more eases.
	/// </summary>
	public enum RotateMode { Fast, FastBeyond360 }
	public enum LoopType { Restart, Yoyo }
	public enum Ease { Linear, OutQuad }

	public class Tweener
	{
		internal readonly Transform target;
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		readonly Vector3 given, mask;
		readonly bool shortAngles;
		readonly float duration;
		float delay, elapsed;
		int loops = 1;
		LoopType loopType;
		Ease ease = Ease.OutQuad;
		bool relative, started;
		internal bool done;
		TweenCallback onComplete, onUpdate;
		Vector3 from, to;

		// mask: 1 on the axes the tween drives; shortAngles: euler angles taking the short way round.
		internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 given, Vector3 mask, float duration, bool shortAngles = false)
		{
			this.target = target; this.get = get; this.set = set; this.given = given; this.mask = mask;
			this.duration = duration; this.shortAngles = shortAngles;
			TweenDriver.Add(this);
		}

		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
		public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }
		public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
		public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
		public Tweener SetDelay(float delay) { this.delay = delay; return this; }
		public Tweener SetRelative() { relative = true; return this; }

		float End(float m, float f, float g)
		{
			if (m == 0) return f;
			if (relative) return f + g;
			return shortAngles ? f + ((g - f) % 360 + 540) % 360 - 180 : g;
		}

		internal void Complete() { if (loops >= 0) Step(float.MaxValue); }

		internal void Step(float dt)
		{
			if (done) return;
			if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
			if (!started)
			{
				started = true;
				from = get();
				to = new Vector3(End(mask.x, from.x, given.x), End(mask.y, from.y, given.y), End(mask.z, from.z, given.z));
			}
			elapsed += dt;
			done = loops >= 0 && elapsed >= duration * loops - 1e-4f;
			float p = 1;
			if (!done && duration > 0)
			{
				int k = (int)(elapsed / duration);
				p = elapsed / duration - k;
				if (loopType == LoopType.Yoyo && k % 2 == 1) p = 1 - p;
			}
			else if (done && loopType == LoopType.Yoyo && loops % 2 == 0) p = 0;
			if (ease == Ease.OutQuad) p = 1 - (1 - p) * (1 - p);
			set(from + (to - from) * p);
			if (onUpdate != null) onUpdate();
			if (done && onComplete != null) onComplete();
		}
	}

	// The hidden object that runs the tweens, made on first use and kept across scenes.
	internal class TweenDriver : MonoBehaviour
	{
		static TweenDriver instance;
		internal readonly List<Tweener> tweens = new List<Tweener>();

		internal static List<Tweener> All
		{
			get
			{
				if (instance == null)
				{
					GameObject go = new GameObject("[DOTween]");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TweenDriver>();
				}
				return instance.tweens;
			}
		}

		internal static void Add(Tweener t) { All.Add(t); }

		void Update()
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.target == null) t.done = true;
				else t.Step(Time.deltaTime);
			}
			tweens.RemoveAll(t => t.done);
		}
	}
}

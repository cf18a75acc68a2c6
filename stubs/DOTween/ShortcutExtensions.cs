// Stand-in for DOTween (DG.Tweening): the transform shortcuts the scripts call.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, Vector3.one, duration);
		}

		public static Tweener DOScaleZ(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.localScale, v => t.localScale = v, new Vector3(0, 0, endValue), new Vector3(0, 0, 1), duration);
		}

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, Vector3.one, duration, mode == RotateMode.Fast);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, Vector3.one, duration, mode == RotateMode.Fast);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0, 0), new Vector3(1, 0, 0), duration);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0, endValue, 0), new Vector3(0, 1, 0), duration);
		}

		// Kills the target's tweens (completing them first when asked); returns how many.
		public static int DOKill(this Transform t, bool complete = false)
		{
			int n = 0;
			foreach (Tweener tw in TweenDriver.All.ToArray())
			{
				if (tw.target != t) continue;
				if (complete) tw.Complete();
				tw.done = true;
				n++;
			}
			return n;
		}

		// Tweens play from the start, so none waits here; returns how many the target has.
		public static int DOPlay(this Transform t)
		{
			// Counts every tween of the target, including those already playing, whereas DOTween's
			// DOPlay counts only the tweens it actually starts.
			return TweenDriver.All.FindAll(tw => tw.target == t).Count;
		}
	}
}

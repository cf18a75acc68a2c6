// Stand-in for 2D Toolkit (tk2d): the sprite animator; every clip lasts 1 s of game time and none loops.
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public string defaultClipName;
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	float left;

	public void Play() { Play(defaultClipName); }

	public void Play(string name)
	{
		CurrentClip = new tk2dSpriteAnimationClip { name = name };
		left = 1f;
	}

	void Update()
	{
		if (left <= 0) return;
		left -= Time.deltaTime;
		if (left > 1e-4f) return;
		left = 0;
		if (AnimationCompleted != null) AnimationCompleted(this, CurrentClip);
	}
}

// Stand-in for the GAF animation runtime (GAFInternal.Core): the clip keeps its asset, the current sequence and whether it plays.
using System;
using UnityEngine;
using GAFInternal.Assets;

namespace GAFInternal.Core
{
	// A GAF component drawn by the object's renderer.
	[RequireComponent(typeof(MeshRenderer))]
	public class GAFBehaviour : MonoBehaviour
	{
		Renderer m_Renderer;

		public Renderer cachedRenderer
		{
			get
			{
				if (m_Renderer == null) m_Renderer = GetComponent<Renderer>();
				return m_Renderer;
			}
		}

		public virtual void reload() { }
	}

	public class GAFMovieClipInternal<T> : MonoBehaviour where T : GAFInternal.Objects.GAFManagerInternal
	{
		public GAFAnimationAssetInternal asset;
		public string currentSequenceName;
		public bool isPlaying { get; private set; }

		public virtual void reload() { GetComponent<T>().reload(); }

		public uint sequenceNameToIndex(string _Name)
		{
			int i = asset == null ? -1 : asset.sequenceNames.IndexOf(_Name);
			return i < 0 ? uint.MaxValue : (uint)i;
		}

		public void setSequence(string _Name, bool _Play)
		{
			if (sequenceNameToIndex(_Name) == uint.MaxValue) return;
			currentSequenceName = _Name;
			isPlaying = _Play;
		}

		public void stop() { isPlaying = false; }

		// Forgets the sequence and the manager's objects; with _DestroyChildren the child objects go too.
		public void clear(bool _DestroyChildren)
		{
			stop();
			currentSequenceName = null;
			GetComponent<T>().deepClear();
			if (_DestroyChildren)
				for (int i = 0; i < transform.childCount; i++) Destroy(transform.GetChild(i).gameObject);
		}
	}

	public class GAFAnimatorInternal<T> : GAFMovieClipInternal<T> where T : GAFInternal.Objects.GAFManagerInternal { }

	public static class GAFCustomResourceDelegate
	{
		public static Func<object, string, Func<string, GAFTexturesResourceInternal>> DelegateCreator;
		public static Func<string, string, Func<string, GAFTexturesResourceInternal>> StaticDelegateCreator;
	}
}

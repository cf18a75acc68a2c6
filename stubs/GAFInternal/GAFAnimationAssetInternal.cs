// Stand-in for the GAF animation runtime (GAFInternal.Assets, GAFInternal.Utils): the assets and the assertion helper.
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Assets
{
	public class GAFAnimationAssetInternal : ScriptableObject
	{
		public List<string> sequenceNames = new List<string>();
	}

	public class GAFTexturesResourceInternal : ScriptableObject { }
}

namespace GAFInternal.Utils
{
	public static class GAFUtils
	{
		public static void Assert(bool _Condition, string _Message)
		{
			if (!_Condition) Debug.Log(_Message);
		}
	}
}

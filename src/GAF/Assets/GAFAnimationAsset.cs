/*
 * Serializable public subclass of GAFAnimationAssetInternal that adds no members.
 */
using System;
using UnityEngine;

namespace GAF.Assets
{
	[System.Serializable]
	public class GAFAnimationAsset : GAFInternal.Assets.GAFAnimationAssetInternal
    {
    }
}

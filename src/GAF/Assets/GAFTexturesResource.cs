/*
 * Serializable public subclass of GAFTexturesResourceInternal that adds no members.
 */
using UnityEngine;
using System;

using GAF.Assets;

namespace GAF.Assets
{
    [System.Serializable]
    public class GAFTexturesResource : GAFInternal.Assets.GAFTexturesResourceInternal
    {
    }
}

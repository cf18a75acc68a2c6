/*
 * Example resource loaders whose getResource methods match the
 * string-to-GAFTexturesResourceInternal signature that GAFCustomDelegateCreator binds, one
 * instance-based and one static.
 */
using UnityEngine;
using System.Collections.Generic;

using GAF.Assets;
using GAF.Core;
using GAFInternal.Assets;

namespace GAF.Demo
{
    [AddComponentMenu("GAF/Demo/GAFCustomResourceLoader")]
    public class GAFCustomResourceLoader : MonoBehaviour
    {
        [SerializeField] List<GAFTexturesResourceInternal> PreloadedResources =
            new List<GAFTexturesResourceInternal>();

        public GAFTexturesResourceInternal getResource(string _ResourceName)
        {
            // List.Find returns the first resource with an equal name, or null when none matches
            // or the list is empty.
            GAFTexturesResourceInternal rRetVal = PreloadedResources.Find(
                delegate(GAFTexturesResourceInternal resource)
                {
                    return resource.name == _ResourceName;
                }
            );

            return rRetVal;
        }
    }
    public static class GAFCustomStaticResourceLoader
    {
        static public GAFTexturesResourceInternal getResource(string _ResourceName)
        {
            GAFTexturesResourceInternal rRetVal = null;
            // The assert always fails, so every call reports the message and returns null.
            GAFInternal.Utils.GAFUtils.Assert(false, "[GAF] GAFCustomStaticResourceLoader::getResource - is supposed to work only in editor and as example.\n Extend it if you want it to work in final builds!");
            return rRetVal;
        }
    }
}

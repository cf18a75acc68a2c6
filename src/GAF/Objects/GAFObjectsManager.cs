/*
 * Objects manager for GAFObject that, on each reload, switches off light probes, reflection probes
 * and both shadow settings on its cached renderer before delegating to the base reload.
 */
using UnityEngine;
using System;

using GAF.Assets;
using GAF.Core;

namespace GAF.Objects
{
    [Serializable]
    [AddComponentMenu("")]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class GAFObjectsManager : GAFInternal.Objects.GAFObjectsManagerInternal<GAFObject>
    {
        public override void reload()
        {
            cachedRenderer.useLightProbes = false;
            cachedRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            cachedRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            cachedRenderer.receiveShadows = false;
            base.reload();
        }
    }
}

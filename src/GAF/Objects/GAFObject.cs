/*
 * Per-object GAF component whose reload disables light probes, reflection probes, shadow casting
 * and shadow receiving on the renderer, then runs the base reload.
 */
using UnityEngine;

using GAF.Assets;
using GAFInternal.Objects;

namespace GAF.Objects
{
    [AddComponentMenu("")]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class GAFObject : GAFObjectInternal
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

/*
 * Objects manager for baked GAF objects that turns off probe lighting and shadows on its renderer
 * before each reload and detaches object controllers before a deep clear.
 */
using UnityEngine;
using System;

using GAF.Assets;
using GAF.Core;

namespace GAF.Objects
{
    [Serializable]
    [AddComponentMenu("")]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class GAFBakedObjectsManager : GAFInternal.Objects.GAFBakedObjectsManagerInternal<GAFBakedObject>
    {
        public override void reload()
        {
            cachedRenderer.useLightProbes = false;
            cachedRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            cachedRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            cachedRenderer.receiveShadows = false;
            base.reload();
        }

        public override void deepClear()
        {
            foreach (var bakeObject in m_BakedObjects)
            {
                // Every baked object drops its controller before base.deepClear runs.
                bakeObject.removeController();                
            }

            base.deepClear();
        }

    }
}

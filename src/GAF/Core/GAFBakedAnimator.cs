/*
 * Animator component paired with a required GAFBakedObjectsManager; reload registers the custom
 * resource delegate creators so they are set before base.reload runs.
 */
using UnityEngine;

using GAF.Assets;
using GAF.Objects;

namespace GAF.Core
{
    [AddComponentMenu("GAF/GAFBakedAnimator")]
    [ExecuteInEditMode]
    [RequireComponent(typeof(GAF.Objects.GAFBakedObjectsManager))]
    public class GAFBakedAnimator : GAFInternal.Core.GAFAnimatorInternal<GAF.Objects.GAFBakedObjectsManager>
    {
        public override void reload()
        {
            GAFCustomDelegateCreator.Init();
            base.reload();
        }
    }
}

/*
 * Animator component paired with a required GAFObjectsManager; reload registers the custom
 * resource delegate creators before running the base reload.
 */
using UnityEngine;

using GAF.Assets;
using GAF.Objects;

namespace GAF.Core
{
    [ExecuteInEditMode]
    [AddComponentMenu("GAF/GAFAnimator")]
    [RequireComponent(typeof(GAF.Objects.GAFObjectsManager))]
    public class GAFAnimator : GAFInternal.Core.GAFAnimatorInternal<GAFObjectsManager>
    {
        public override void reload()
        {
            GAFCustomDelegateCreator.Init();
            base.reload();
        }
    }
}

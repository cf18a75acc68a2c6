using UnityEngine;

using GAF.Assets;
using GAF.Core;
using GAF.Objects;

namespace GAF.Core
{
    [AddComponentMenu("GAF/GAFMovieClip")]
    [ExecuteInEditMode]
    [RequireComponent(typeof(GAF.Objects.GAFObjectsManager))]
    public class GAFMovieClip : GAFInternal.Core.GAFMovieClipInternal<GAFObjectsManager>
    {
        public override void reload()
        {
            // Init runs first so the custom resource delegate creators are installed before the
            // base reload executes.
            GAFCustomDelegateCreator.Init();
            base.reload();
        }
    }


}

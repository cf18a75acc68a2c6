/*
 * Movie clip component that uses GAFBakedObjectsManager; reload calls
 * GAFCustomDelegateCreator.Init first, so the resource delegate creators are in place before
 * base.reload executes.
 */
using UnityEngine;

using GAF.Assets;
using GAF.Core;
using GAF.Objects;

namespace GAF.Core
{
    [RequireComponent(typeof(GAF.Objects.GAFBakedObjectsManager))]
    [ExecuteInEditMode]
    [AddComponentMenu("GAF/GAFBakedMovieClip")]
    public class GAFBakedMovieClip : GAFInternal.Core.GAFMovieClipInternal<GAFBakedObjectsManager>
    {
        public override void reload()
        {
            GAFCustomDelegateCreator.Init();
            base.reload();
        }
    }


}

/*
 * Keeps a MeshCollider in step with a baked GAF object's current mesh.
 */
using System;

using UnityEngine;

using GAF.Assets;

namespace GAF.Objects
{
    [Serializable]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [AddComponentMenu("")]
    [RequireComponent(typeof(MeshCollider))]
    public class GAFBakedObjectController : MonoBehaviour
    {
        /// <summary>
        /// Set only through init.
        /// </summary>
        public GAFBakedObject bakedObject { get; private set; }

        private MeshCollider m_Collider;
        /// <summary>
        /// Looks up the required MeshCollider on first use and caches it.
        /// </summary>
        private MeshCollider collider
        {
            get
            {
                if (m_Collider == null)
                {
                    m_Collider = GetComponent<MeshCollider>();
                }

                return m_Collider;
            }
        }

        
        public void init(GAFBakedObject _Object)
        {
            bakedObject = _Object;
        }

        public void updateToState(Mesh _Mesh, Material _Material)
        {   
            // Clearing sharedMesh first makes the collider rebuild even when the same Mesh
            // instance comes back with changed geometry.
            collider.sharedMesh = null;
            collider.sharedMesh = _Mesh;
        }
    }
}

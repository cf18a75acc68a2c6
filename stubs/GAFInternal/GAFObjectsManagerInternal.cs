// Stand-in for the GAF animation runtime (GAFInternal.Objects): the objects, the baked objects and their managers.
using System.Collections.Generic;
using UnityEngine;
using GAFInternal.Core;

namespace GAFInternal.Objects
{
	public class GAFObjectInternal : GAFBehaviour { }

	public class GAFManagerInternal : GAFBehaviour
	{
		public virtual void deepClear() { }
	}

	// The objects are the GAF objects on the manager's children; reload reloads each.
	public class GAFObjectsManagerInternal<T> : GAFManagerInternal where T : GAFObjectInternal
	{
		public override void reload()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				T o = transform.GetChild(i).GetComponent<T>();
				if (o != null) o.reload();
			}
		}
	}

	public class GAFBakedObjectsManagerInternal<T> : GAFManagerInternal where T : GAF.Objects.GAFBakedObject
	{
		protected List<T> m_BakedObjects = new List<T>();

		public override void deepClear() { m_BakedObjects.Clear(); }
	}
}

// The scripts name the baked object from GAF.Objects.
namespace GAF.Objects
{
	public class GAFBakedObject
	{
		GAFBakedObjectController m_Controller;

		public void addController(GameObject _Host)
		{
			m_Controller = _Host.AddComponent<GAFBakedObjectController>();
			m_Controller.init(this);
		}

		public void removeController()
		{
			if (m_Controller != null) Object.Destroy(m_Controller);
			m_Controller = null;
		}
	}
}

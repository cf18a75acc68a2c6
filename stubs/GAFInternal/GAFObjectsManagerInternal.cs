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
		// The scripts never give a baked object a controller here, so there is none to remove.
		public void removeController() { }
	}
}

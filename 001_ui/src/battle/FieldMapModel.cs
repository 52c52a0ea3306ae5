/*
 * A map model that can also own a screen filter object placed under the main camera's link_filter
 * child. Release destroys the filter after the map.
 */
using UnityEngine;

namespace battle
{
	public class FieldMapModel : MapModel
	{
		protected GameObject m_filter;

		public void Initialize(int map_id, Object obj, Object filter)
		{
			base.Initialize(map_id, obj);
			// The filter is created only when a MainCamera-tagged object with a link_filter child
			// exists; otherwise it is skipped silently. It sits at the link's origin and takes the
			// link's world rotation.
			if (filter != null)
			{
				var main_camera = GameObject.FindGameObjectWithTag("MainCamera");
				var filter_link = (main_camera) ? main_camera.transform.FindChild("link_filter") : null;
				if (filter_link != null)
				{
					this.m_filter = UnityEngine.Object.Instantiate(filter) as GameObject;
					GameObjectMgr.setTransform(ref this.m_filter, filter_link, false, true);
					this.m_filter.transform.localPosition = Vector3.zero;
					this.m_filter.transform.rotation = filter_link.rotation;
				}
			}
		}

		public override void Release()
		{
			base.Release();
			if (this.m_filter != null)
			{
				UnityEngine.Object.Destroy(this.m_filter);
				this.m_filter = null;
			}
		}
	}
}

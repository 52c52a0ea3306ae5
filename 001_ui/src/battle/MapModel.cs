/*
 * Owns one instantiated map object plus its AnimationRateControl, which is null if the asset has
 * none. Initialize must be called before use. Release destroys the instance and clears the
 * reference, so a second call does nothing.
 */
using UnityEngine;

namespace battle
{
	public class MapModel
	{
		protected int m_map_id;
		protected GameObject m_model;
		private AnimationRateControl m_anim_rate_control;

		public int MapId => this.m_map_id;
		public GameObject Model => this.m_model;
		public AnimationRateControl AnimRateControl { get { return this.m_anim_rate_control; } protected set { this.m_anim_rate_control = value; } }

		public void Initialize(int map_id, UnityEngine.Object obj)
		{
			this.m_map_id = map_id;
			this.m_model = UnityEngine.Object.Instantiate(obj) as GameObject;
			this.AnimRateControl = this.m_model.GetComponent<AnimationRateControl>();
		}

		public virtual void Release()
		{
			if (this.m_model != null)
			{
				UnityEngine.Object.Destroy(this.m_model);
				this.m_model = null;
			}
		}
	}
}

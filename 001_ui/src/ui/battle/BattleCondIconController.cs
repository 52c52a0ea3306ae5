/*
 * Keeps the list of registered BattleCondIcon objects and drives all of them from Update. Each
 * frame it keeps or picks a base icon: the first registered icon that is active, enabled and
 * spread over several pages. It passes that icon's clip name, and its time plus one frame's delta,
 * to every icon so their paging animations stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui.battle
{
	public class BattleCondIconController : TMonoBehaviourSingleton<BattleCondIconController>
	{
		private BattleCondIcon					m_base_icon		= null;
		private List<BattleCondIcon>			m_icon_list		= new List<BattleCondIcon>();

		public bool initialize()
		{
			m_icon_list.Clear();
			return true;
		}
		
		public void Update()
		{
			// A base that has become inactive, disabled or single-page is dropped here, so that
			// searchBase can choose another.
			if( checkValidBase() == false ){
				resetBase();
			}
			searchBase();

			string anim_name	= string.Empty;
			float anim_time		= 0.0f;
			// With no base, an empty name and time 0 are sent. No icon can be multi-page and valid
			// in that case, so none of them applies the values.
			if( m_base_icon != null ){
				anim_name		= m_base_icon.animName;
				// The base icon also receives this time, which is how its own speed-zero clip
				// moves forward.
				anim_time		= m_base_icon.animTime + Time.deltaTime;
			}
			
			foreach( BattleCondIcon icon in m_icon_list ){
				if( icon != null ){
					icon.update( anim_name, anim_time );
				}
			}
		}

		public void clear()
		{
			foreach( BattleCondIcon icon in m_icon_list ){
				if( icon == null ){ continue; }
				icon.clear();
			}
			// Every icon is cleared before the registry is emptied, so icons that were cleared
			// here stop receiving update calls.
			m_icon_list.Clear();
		}

		private void resetBase()
		{
			m_base_icon		= null;
		}

		public BattleCondIcon getBase()
		{
			return m_base_icon;
		}

		public void add( BattleCondIcon icon )
		{
			if( m_icon_list.Contains( icon ) == false ){
				m_icon_list.Add( icon );
			}
		}

		public void remove( BattleCondIcon icon )
		{
			if( m_icon_list.Contains( icon ) ){
				m_icon_list.Remove( icon );
			}
		}
		
		private bool checkValidBase()
		{
			return checkValidBase( m_base_icon );
		}
		
		private bool checkValidBase( BattleCondIcon icon )
		{
			if( icon == null                ){ return false; }
			if( icon.gameObject.activeInHierarchy == false ){ return false; }
			if( icon.isEnable() == false    ){ return false; }
			if( icon.isOverShowMax() == false   ){ return false; }
			
			return true;
		}

		private void searchBase()
		{
			if( m_base_icon != null ){ return; }
			
			foreach( BattleCondIcon icon in m_icon_list ){
				if( checkValidBase( icon ) == false ){ continue; }
				m_base_icon		= icon;
				break;
			}
		}
	}
}

/*
 * Singleton that keeps registered CondIcon instances in step. Each Update picks, as the base, the
 * first registered icon whose isCond is true. It then passes the base's m_cond and its m_elapsed
 * plus this frame's delta time to every icon's update. The base stays chosen until resetBase. add
 * skips duplicates, and clear calls clear on each icon before emptying the list.
 */
using System;
using System.Collections.Generic;

namespace ui.common
{
	//=========================================================================================
	/// <summary>
	/// 状態異常.コントローラ.
	/// </summary>
	public class CondIconController : TMonoBehaviourSingleton<CondIconController>
	{
		//=====================================================================================
		// private 変数
		private CondIcon					m_trg_cond		= null;
		/// <summary>
		/// Registered icons, without duplicates when added through add; null entries are skipped
		/// wherever the list is walked.
		/// </summary>
		private List<CondIcon>			m_items		= new List<CondIcon>();

		//=====================================================================================
		/// <summary>
		/// ベースを取得.
		/// </summary>
		public CondIcon getBase()
		{
			return m_trg_cond;
		}

		//=====================================================================================
		/// <summary>
		/// 初期化.
		/// </summary>
		public bool initialize(){
			// Empties the list but leaves the current base reference as it is.
			m_items.Clear();
			return true;
		}

		//=====================================================================================
		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			searchBase();

			// With a base, elapsed is its m_elapsed plus this frame's delta; for example, 1.2 plus
			// 0.016 gives 1.216. With no base, every icon gets 0 and an empty condition.
			float elapsed = (m_trg_cond != null)? (m_trg_cond.m_elapsed + UnityEngine.Time.deltaTime):0.0f;

			string cond = (m_trg_cond != null)? (m_trg_cond.m_cond):string.Empty;

			foreach( CondIcon icon in m_items ){
				if( icon != null ){
					icon.update(cond,elapsed);
				}
			}

		}

		//=====================================================================================
		/// <summary>
		/// クリア.
		/// </summary>
		public void clear()
		{
			// Null entries are skipped. The base reference is not reset here.
			foreach( CondIcon icon in m_items ){
				if( icon == null ){
					continue;
				}
				
				icon.clear();
			}
			m_items.Clear();
		}

		//=====================================================================================
		/// <summary>
		/// 追加.
		/// </summary>
		public void add( CondIcon icon )
		{
			if( m_items.Contains(icon) == false ){
				m_items.Add(icon);
			}
		}
		
		//=====================================================================================
		/// <summary>
		/// 削除.
		/// </summary>
		public void remove( CondIcon icon )
		{
			if( m_items.Contains(icon) ){
				m_items.Remove(icon);
			}
		}
		
		//=====================================================================================
		/// <summary>
		/// 基準を解除.
		/// </summary>
		public void resetBase(){
			// The next Update searches the list for a base again.
			m_trg_cond = null;
		}

		//=====================================================================================
		/// <summary>
		/// 基準を検索.
		/// </summary>
		private void searchBase(){
			// Once a base is found it is not searched for again on later frames, even if its
			// isCond turns false, until resetBase clears it.
			if( m_trg_cond != null ){
				return;
			}
			foreach( CondIcon icon in m_items ){
				if( icon == null ){
					continue;
				}
				if( icon.isCond() == false ){
					continue;
				}
				m_trg_cond = icon;
				break;
			}
			return;
		}
	}
}

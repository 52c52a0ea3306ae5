/*
 * Dialog for deck auto-edit settings, with an attribute picker, an "important" allotment picker
 * and an enemy chooser that presets both. open() fills the attribute list with six strings and
 * builds the important list from the CSV detail ids for the given arthur type. m_important_str_ary
 * and m_important_id_list stay index-aligned and end with one spare slot. Picking an enemy in the
 * separately created text picker window sets enemyIndex. That selects the enemy's weakness
 * attribute and its recommended allotment, putting the allotment into the spare slot when the
 * regular list lacks it. The decision button passes the selected attribute and id to
 * m_on_decision_callback and closes the window.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ui.deck
{
	public class DeckAutoEditSelectWindow : ui.cmn.CmnWindowBase
	{
		/// <summary>
		/// Receives the chosen attribute and allotment id when the decision button is pressed.
		/// </summary>
		public event System.Action<DeckUtility.AutoEditDesc> m_on_decision_callback;
		//_子
		[SerializeField] private DeckAutoEditSelectPicker	m_attr_select_picker	= null;
		[SerializeField] private DeckAutoEditSelectPicker	m_important_select_picker	= null;
		//ラベル
		[SerializeField] private UILabel					m_descript_label = null;		//表示ラベル
		[SerializeField] private UILabel					m_decision_label = null;		//_定ボタンラベル
		[SerializeField] private UILabel					m_enemy_list_label = null;		//_定ボタンラベル
		[SerializeField] private UILabel					m_enemy_label = null;			//_定ボタンラベル
		[SerializeField] private UIButton					m_enemy_button = null;//changボタン

		//ウィンドウ
		[SerializeField] private GameObject					m_anim_scale_obj = null;			//wAアニメ用オブジェクト
		//1.自箅hティ`ぁ筏晤~摔かれたk合に属性S合表をクリアにする、ーfるとき参照する情蠒氇Hになるのは自措焦~摔螭い椁杭
		//2.撑袱扦らを摔洹趣铯Rせる楗筏皮滕氓取得する

		private string[]			m_attr_str_ary = null;				//属性配列
		private string[]			m_important_str_ary = null;			//S合配列

		/// <summary>
		/// Index-aligned with m_important_str_ary. The last slot is a spare holding id 0 and an
		/// empty name until a preset outside the regular list fills it.
		/// </summary>
		private List<int> m_important_id_list = new List<int>();

		/// <summary>
		/// -1 means no enemy is chosen.
		/// </summary>
		private int selectEnemyIndex;

		private ui.cmn.CmnTextPickerWindow m_picker;

		private ARTHUR_TYPE arthurType;

		/// <summary>
		/// changぁE丹螭螯颏でここにE攻丹
		/// </summary>
		public int enemyIndex
		{
			get{ return selectEnemyIndex;}
			// Assigning refreshes the enemy label and presets the pickers, so the -1 set in open()
			// resets the label.
			set{ selectEnemyIndex = value;
				updateImportantTypeFromEnemy();}
		}
		/// <summary>
		/// 更T
		/// </summary>
		public void open(ARTHUR_TYPE _arthurType,ATTR _attr = ATTR.NULL,int important_picker_id = 0 )
		{
			arthurType = _arthurType;
			Open();
			m_anim_scale_obj.SetActive(true);

			List<string>	str_lst = new List<string>();
			// Picker index is cast straight to ATTR and back, so this order must follow the ATTR
			// values. Index 0 uses string 99, and indices 1 to 5 use strings 1 to 5.
			for( int i=0; i<6; i++ )
			{
				if( i == 0 )	str_lst.Add( StrTable.getString( StrTable.MAIN_ID.COMMON, 1000, 99 ) );
				else			str_lst.Add( StrTable.getString( StrTable.MAIN_ID.COMMON, 1000, (i) ) );
			}

			m_attr_str_ary	= str_lst.ToArray();

			m_attr_select_picker.setItemCount ( m_attr_str_ary.Length,true );
			m_attr_select_picker.updateItems();
			m_attr_select_picker.setItemIndex ( (int)_attr,false);

			DeckAutoEditDataContainer allot_data = TSingleton<DeckAutoEditDataContainer>.instance;
			DeckAutoEditCsvData  auto_edit_csv_data  = allot_data.getAutoEditCsvData  (arthurType);
			List<string>	important_str_lst = new List<string>();
			foreach( int detail_id  in auto_edit_csv_data.detail_id_list )
			{
				important_str_lst.Add( allot_data.getDeckAutoAllotmentCsvData( detail_id ).name);
			}
			important_str_lst.Add( string.Empty );
			m_important_str_ary	= important_str_lst.ToArray();

			m_important_id_list.Clear();
			m_important_id_list.AddRange(auto_edit_csv_data.detail_id_list);
			m_important_id_list.Add( 0 );

			int select_index = 0;
			// The count leaves out the spare slot, so it stays hidden unless it is filled below.
			int picker_count = m_important_str_ary.Length - 1;
			if( important_picker_id == 0 )
			{
				// Id 0 means the default allotment, stored as the negated arthur type; for
				// example, type 2 looks for -2.
				select_index = m_important_id_list.FindIndex( ( id ) => { return id == ( int )arthurType * -1 ; } );
			}
			else
			{
				select_index = m_important_id_list.FindIndex( ( id ) => { return id == important_picker_id; } );
			}

			// If the requested id is not in the list but a CSV entry exists for it, that entry
			// goes into the spare slot, the count grows by one and the slot is selected. Otherwise
			// index 0 is selected.
			if( select_index < 0 )
			{
				DeckAutoAllotmentCsvData csv_data = allot_data.getDeckAutoAllotmentCsvData(important_picker_id);
				if( csv_data != null )
				{
					m_important_str_ary[ m_important_str_ary.Length - 1 ] = csv_data.name; 
					picker_count++;
					select_index = m_important_str_ary.Length - 1;
					m_important_id_list[ m_important_id_list.Count - 1 ] =  csv_data.id;
				}
			}

			m_important_select_picker.setItemCount ( picker_count,true );
			m_important_select_picker.updateItems();
			m_important_select_picker.setItemIndex ( (select_index >=0) ? select_index : 0,false);

			enemyIndex = -1;
		}

		// ------------------------------------------------------------------------------
		// origin CmnMenuItemWindow
		// ------------------------------------------------------------------------------
		protected override bool DoInitialize ()
		{
			m_descript_label.text = StrTable.getString(StrTable.MAIN_ID.DECK, 12,10);
			m_decision_label.text = StrTable.getString(StrTable.MAIN_ID.DECK, 12,11);
			m_enemy_list_label.text = StrTable.getString(StrTable.MAIN_ID.DECK,12,12);

			m_attr_select_picker.m_on_get_item_string += onGetAttrText;
			m_important_select_picker.m_on_get_item_string += onGetImportantText;

			// The picker window is created asynchronously, so m_picker stays null and onClickType
			// does nothing until this callback runs.
			UIMgr.create2DAsync
			("Cmn_WindowPicker",Global.ANCHOR.C,Global.LAYER.N_TOP,
				delegate(UnityEngine.GameObject _wndObj)
				{
					if (_wndObj == null){return;}
					m_picker = _wndObj.GetComponent<ui.cmn.CmnTextPickerWindow>();
					if ( m_picker != null )
					{
						m_picker.OnDecisionButtonFunc += OnDecisionButtonFunc;
						m_picker.gameObject.SetActive(false);
					}
				},//end of delegate
				this
			);
			return false;
		}

		protected override void OnDestroy()
		{
			// This window created the picker, so it unsubscribes and destroys it here.
			if ( m_picker != null )
			{
				m_picker.OnDecisionButtonFunc -= OnDecisionButtonFunc;
				GameObject.Destroy(m_picker.gameObject);
				m_picker = null;
			}
			base.OnDestroy();
		}

		private void onDecisionButton()
		{
			if(m_on_decision_callback != null)
			{
				// The important picker's index reads m_important_id_list directly, so the spare
				// slot yields whatever id was stored there.
				m_on_decision_callback.Invoke(new DeckUtility.AutoEditDesc()
				{
					attr = (ATTR)m_attr_select_picker.item_select_index,
					important_id = m_important_id_list[m_important_select_picker.item_select_index],
				});
			}
			Close();
		}

		private void onClickType()
		{
			if ( m_picker == null )		return;

			if (TSingleton<DeckRecommendMgr>.instance != null && TSingleton<DeckRecommendMgr>.instance.GetBossNameList() != null)
			{
				// Opens the boss list with the current enemy preselected.
				m_picker.OpenWithTextsAndIndex(TSingleton<DeckRecommendMgr>.instance.GetBossNameList(),selectEnemyIndex);
			}
		}

		private void OnDecisionButtonFunc(int index)
		{
			enemyIndex = index;
		}
		private void onCloseButton()
		{
			Close();
		}
		/// <summary>
		/// コ`ルバック
		/// </summary>
		private string onGetAttrText( int _idx )
		{
			if( m_attr_str_ary == null )		return( string.Empty );
			// Out-of-range indexes give an empty string rather than throwing.
			if( _idx >= m_attr_str_ary.Length )	return( string.Empty );
			return( m_attr_str_ary[ _idx ] );
		}
		/// <summary>
		/// コ`ルバック
		/// </summary>
		private string onGetImportantText( int _idx )
		{
			if( m_important_str_ary == null )			return( string.Empty );
			if( _idx >= m_important_str_ary.Length )	return( string.Empty );

			return( m_important_str_ary[ _idx ] );
		}
		private void updateImportantTypeFromEnemy()
		{
			// A null list and an empty list show different messages, and both disable the enemy
			// button.
			string[] enemy_names = TSingleton<DeckRecommendMgr>.instance.GetBossNameList();
			if (enemy_names == null)
			{
				//s冥胜膝拧
				m_enemy_label.text    = StrTable.getString(StrTable.MAIN_ID.DECK,12,20);
				m_enemy_button.isEnabled = false;
				return;
			}else if (enemy_names.Length == 0)
			{
				m_enemy_label.text    = StrTable.getString(StrTable.MAIN_ID.DECK,12,21);
				m_enemy_button.isEnabled = false;
				return;
			}

			m_enemy_button.isEnabled = true;
			if (enemyIndex < 0)
			{
				//ぁE丹螭
				m_enemy_label.text       = StrTable.getString(StrTable.MAIN_ID.DECK,12,22);
				return;
			}

			var data = TSingleton<DeckRecommendMgr>.instance.GetRecommendData(enemyIndex);

			m_enemy_label.text    = data.name;

			//弱点
			m_attr_select_picker.setItemIndex((int)CardUtility.getWeaknessAttr((ATTR)data.attr),false);

			// recommendid is read at arthurType-1, so type 1 uses element 0. A 0 there falls back
			// to the default id, the negated arthur type.
			int allot_id = data.recommendid[(int)arthurType-1];
			if (allot_id == 0)
			{
				allot_id = (int)arthurType * -1;
			}

			//重hEを探して表示
			DeckAutoEditCsvData  auto_edit_csv_data  = TSingleton<DeckAutoEditDataContainer>.instance.getAutoEditCsvData  (arthurType);
			if( auto_edit_csv_data != null )
			{
				int
					important_index = auto_edit_csv_data.detail_id_list.FindIndex((a) => { return (a == allot_id); });
				// The index from detail_id_list matches the picker index because the regular list
				// starts the same way. The spare slot is hidden again here.
				if (important_index >= 0)
				{
					//重hEをedit中のgみ合わせで指定
					m_important_select_picker.setItemCount( m_important_str_ary.Length  - 1,true );
					m_important_select_picker.updateItems();
					m_important_select_picker.setItemIndex(important_index,false);
				}
				else
				{
					// Not in the regular list: the allotment goes into the spare slot and the last
					// item is selected. If no CSV entry exists, the first item is selected and the
					// spare slot is left unchanged.
					var allot_csv = TSingleton<DeckAutoEditDataContainer>.instance.getDeckAutoAllotmentCsvData(allot_id);
					if ( allot_csv == null)
					{
						//なかったらD合のルkづI定
						m_important_select_picker.setItemIndex(0,false);
						return;
					}

					m_important_id_list[ m_important_id_list.Count - 1 ] = allot_id;
					m_important_str_ary[ m_important_str_ary.Length - 1 ] = allot_csv.name; 
					m_important_select_picker.setItemCount( m_important_str_ary.Length  ,true );
					m_important_select_picker.updateItems();
					m_important_select_picker.setItemIndex(m_important_str_ary.Length - 1,false);
				}
			}
		}
	}
}

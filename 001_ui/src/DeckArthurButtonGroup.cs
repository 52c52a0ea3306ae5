/*
 * Shows at most one of the serialized buttons, chosen by an ARTHUR_TYPE value. Awake hides all of
 * them, and SetRentalIcon activates the one at index type minus one and hides the rest.
 */
using UnityEngine;
using System.Linq;
using proto;

//=========================================================================================
/// <summary>
/// デッキ 交友ボタングループ
/// </summary>
public class DeckArthurButtonGroup : INSMonoBehaviour
{
	//---------------------------------------------------------------------------------------------
	//serialize variables
	[SerializeField] private GameObject[]		m_buttons;

	//---------------------------------------------------------------------------------------------
	//ボタンを全て非表示にする
	void Awake()
	{
		//5つ全部の非表示
		foreach( GameObject btn in m_buttons ){
			// Every button starts hidden, so nothing shows until SetRentalIcon runs.
			btn.SetActive( false );
		}
	}
	//---------------------------------------------------------------------------------------------
	public void SetRentalIcon( ARTHUR_TYPE type )
	{
		//５つ全部で
		foreach( var d in m_buttons.Select( (value,index)=>new{value,index} ) ){
		
			//押された属性と同じなら
			if( d.index == ( int )( type - 1 ) )
			{
				//表示
				d.value.SetActive( true );
			}
			else
			{
				//非表示
				d.value.SetActive( false );
			}	
		}
	}
}

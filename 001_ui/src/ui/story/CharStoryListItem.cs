/*
 * Shows one sub-character entry from StoryMgr's SubShowData in a dynamic list, with portrait, name
 * and arrival count. The badge appears only when that count is at least one. A click on the
 * centred entry stores its index in StoryMgr.SubCharaIndex and then asks StoryMenu to open that
 * character's stories.
 */
using UnityEngine;
using ui.common;


namespace ui.story{
public class CharStoryListItem : DynamicListItem 
{
		[SerializeField] private UILabel charName;
		[SerializeField] private GameObject badge;
		[SerializeField] private UILabel arrival;
		private PictImage pictImg;
	
		//---------------------------------------------
		//MonoBehaviour timing
		//---------------------------------------------
		protected override void Awake()
		{
			base.Awake();
			
			// ゲームオブジェクトの参照を取る
			pictImg	= this.gameObject.GetComponentInChildren<PictImage>();
		}
		
		public override void notifyClick( bool is_center )
		{
			base.notifyClick( is_center );
			// Off-centre clicks only get the base handling; only the centred character reacts.
			if( !is_center ) {
				return;
			}
			
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00,1f);

			//中央のキャラのみ押せる
			TSingleton<StoryMgr>.Instance.SubCharaIndex = m_index;
			TSceneBaseBehaviourSingleton<StoryMenu>.Instance.selectCharStory();
		}
		
		protected override bool updateItem ()
		{
			// m_index indexes characters with no range check, so the list must not hold more items
			// than characters.
			proto.StorySubCharaInfo charInfo = TSingleton<StoryMgr>.Instance.SubShowData.characters[m_index];
	
			pictImg.setImage(charInfo.pictid);
			this.charName.text = charInfo.name;

			int arrivCnt = charInfo.ArrivalCount();
			this.arrival.text = arrivCnt.ToString();
			this.badge.SetActive(1 <= arrivCnt);

			return true;
		}
		
	}
}

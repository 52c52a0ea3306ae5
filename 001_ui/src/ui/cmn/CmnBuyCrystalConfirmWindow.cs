/*
 * Confirmation window for a single crystal product. The caller assigns CurrentInfo, and DoOpen
 * shows its price and name and sets an item icon from its pictid. The icon is created
 * asynchronously on the first open, inside an InitWait and InitWaitEnd pair, and reused
 * afterwards. The buy button, the cancel button and back navigation only raise the matching
 * events; the window itself performs no purchase.
 */
using System ;
using proto ;
using ui.common ;
using UnityEngine ;

namespace ui.cmn {
	/// CmnBuyCrystalConfirmWindow
	public class CmnBuyCrystalConfirmWindow : CmnWindowBase {

		#region Eventハンドラ用
		public event Action onBuyButtonFunc ;
		public event Action onCancelButtonFunc ;
		#endregion

		#region UI Object
		[SerializeField]
		private	GameObject	linkItem ;

		[SerializeField]
		private UILabel nameLabel ;

		[SerializeField]
		private	UILabel	priceNumLabel ;

		[SerializeField]
		private	UILabel	bodyText ;

		[SerializeField]
		private	GameObject	buyButton ;

		[SerializeField]
		private	GameObject	cancelButton ;
		#endregion

        #region property

        private ItemIcon10_00 itemIcon = null ;
        /// <summary>
        /// Must be set before opening, because DoOpen returns without updating anything while it is
        /// null.
        /// </summary>
        private ShortageCrystalExecutor.CrystalInfo m_currentInfo = null;

		public ShortageCrystalExecutor.CrystalInfo CurrentInfo { 
				get { 
					return m_currentInfo;
				} 
				set {
					m_currentInfo = value;
				} 
		}
		#endregion

		protected override void DoDestroy()
		{ 
			if( itemIcon != null ) {
				GameObject.Destroy( itemIcon.gameObject ) ;
				itemIcon = null ;
			}
		}

        protected override void DoOpen()
		{
			if( m_currentInfo == null ) {
				return ;
			}
			priceNumLabel.text = m_currentInfo.price.ToString() ;
			nameLabel.text = m_currentInfo.name ;

			if( itemIcon == null ) {
				InitWait();
				UIMgr.create2DAsync( "Item/Item10_00" , linkItem.transform , this.OnCreateItemIcon , this ) ;
			} else {
				OnSetItemIcon() ;
			}
		}

		private void OnCreateItemIcon( GameObject gameObj )
		{
			// Ends the wait before any null check, so a failed creation still balances InitWait.
			InitWaitEnd();

			if( gameObj == null ) {
				return ;
			}
			
			itemIcon = gameObj.GetComponent<ItemIcon10_00>() ;
			if( itemIcon == null ){
				return ;
			}
			OnSetItemIcon() ;
		}

		/// <summary>
		/// Both callers reach this only after itemIcon exists and DoOpen has found m_currentInfo
		/// non-null.
		/// </summary>
		private void OnSetItemIcon()
		{
			itemIcon.setImageFromPictID( m_currentInfo.pictid) ;
		}

		
		private void OnBuyButton()
		{
			if( this.onBuyButtonFunc != null ) {
				this.onBuyButtonFunc() ;
			}
		}
			
		private void OnCancelButton() 
		{
			if( this.onCancelButtonFunc != null ) {
				this.onCancelButtonFunc() ;
			}
		}	

		protected override void DoNotifyBack()
		{
			// Back navigation raises the cancel event.
			this.OnCancelButton() ;
		}
	}
}

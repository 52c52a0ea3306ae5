using UnityEngine;

namespace ui.cardinfo
{
	//-----------------------------------------------------------------------
	/** 「どこで交換できる？」ボタン
	 */
	//-----------------------------------------------------------------------
	public class CardInfoHowToGetCardBtn : TMonoBehaviourSingleton<CardInfoHowToGetCardBtn>
	{
		[SerializeField] private UISprite btnImg;

		public enum OPEN_TYPE
		{
			CLEAR_DECK_OPEN,						//クリアデッキのオープン時
			SINGLE_OPEN,								// 通常のオープン
		}

		private CardInfoHowToGetCardWindow howToGetCardWinfow;
		private bool isLoadingWindow;								//ウィンドウ読み込み中
		private OPEN_TYPE nowOpenType;							//現在のオープン時。CLEAR_DECK_OPEN or SINGLE_OPEN

		public  OPEN_TYPE openType { set { this.nowOpenType = value; } }

		protected override void Awake()
		{
			base.Awake();
		}

		//-------------------------------------------------------------
		/** コンポーネント終了時 */
		//-------------------------------------------------------------
		protected override void OnDestroy()
		{
			if (this.howToGetCardWinfow != null)
			{
				// The window sits under the anchor, so its GameObject is destroyed with it.
				GameObject.Destroy(this.howToGetCardWinfow.gameObject);
				this.howToGetCardWinfow = null;
			}
			base.OnDestroy();
		}
		public void OnDestroyWindow()
		{
		}
		public void OpenHowToGetCardWindow()
		{ 
			if (this.howToGetCardWinfow == null)
			{
				// The window loads asynchronously, so OpenWindow runs in the callback; a second
				// click before it arrives is ignored.
				if (this.isLoadingWindow) return;
				this.isLoadingWindow = true;
				UIMgr.create2DAsync("CardInfo_HowtoGet", Global.ANCHOR.C, Global.LAYER.N_TOP, (obj) =>
				{
					this.isLoadingWindow = false;
					if (obj == null) return;
					this.howToGetCardWinfow = obj.GetComponent<CardInfoHowToGetCardWindow>();
					OpenWindow();
				}, this);
			}
			else
			{
				OpenWindow();
			}
		}

		//経路取得のウィンドウを開く
		private void OpenWindow()
		{
			// nowOpenType must be set through openType before the click, because the switch reads
			// it when the window opens.
			switch (nowOpenType)
			{
				case	OPEN_TYPE.CLEAR_DECK_OPEN:	//クリアデッキのオープン時
					this.howToGetCardWinfow.OpenClearDeck();
					break;
				case OPEN_TYPE.SINGLE_OPEN:			// 通常
					this.howToGetCardWinfow.OpenSingleCard();
					break;

				default:
					//NOP
					break;
			}
		}
		public void onClick()
		{
			OpenHowToGetCardWindow();
		}


	}// class CardInfoHowToGetCardBtn
}; // ui.cardinfo

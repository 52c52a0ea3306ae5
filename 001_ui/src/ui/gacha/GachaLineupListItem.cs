/*
 * One picker entry per gacha group of the current category. updateItem resets its state, loads the
 * banner, picks one or two draw buttons with their counts, sets the lineup button and starts
 * either a countdown or a no-deadline label. Update refreshes the countdown whenever the stored
 * updateTime passes, until the group times out. Button clicks hand the chosen GachaInfo to the
 * Gacha scene, or open the Arthur select window when that gacha has a non-zero user_select_max.
 */
namespace ui.gacha
{
    using System;
    using UnityEngine;

    /// <summary>
    /// ガチャ の ガチャ選択画面 画面左下 ガチャラインナップアイテム
    /// </summary>
    public class GachaLineupListItem : ui.common.DynamicPickerItem
    {
        // private member
        private GachaSelector.GroupData gachaGroupData;
        /// <summary>
        /// First entry of the group; it supplies the banner, info URL, end time and lineup gachaid.
        /// </summary>
        private proto.GachaInfo groupTopData;
        
        // 選択ボタン画像テキスト
        [SerializeField]
        private UITexture bannerTexture;
        [SerializeField]
        private GameObject buttonOneGroup;
        [SerializeField]
        private ui.common.NumberTipSpriteLong buttonCenterNum;
        [SerializeField]
        private GameObject buttonCenterAtherType;
        [SerializeField]
        private Animation buttonCenterAtherTypeAnim;
        [SerializeField]
        private GameObject buttonTwoGroup;
        [SerializeField]
        private ui.common.NumberTipSpriteLong buttonLeftNum;
        [SerializeField]
        private ui.common.NumberTipSpriteLong buttonRightNum;
        [SerializeField]
        private GameObject buttonRightAtherType;
        [SerializeField]
        private Animation buttonRightAtherTypeAnim;
        
        // ラインナップ情報ボタンと期限情報ボタン
        [SerializeField]
        private GameObject lineupBtn;
        [SerializeField]
        private GameObject infoGroup;
        [SerializeField]
        private UILabel infoLabel;
        
        // 残り時間を更新するための時刻
        private System.DateTime updateTime;
        
        // タイムオーバーフラグ
        private bool isTimeOut = true;
        
        // ボタン左用情報
        private proto.GachaInfo gachaInfoLeft;
        // ボタン右用情報
        private proto.GachaInfo gachaInfoRight;

        /// <summary>
        /// 更新処理
        /// 受信した受付終了時刻による表示の更新
        /// </summary>
        protected void Update()
        {
            // isTimeOut starts true and is reset by updateItem, so this stays idle until SetTimer
            // has run. Once the deadline passes, SetTimer sets it true again and the refresh
            // stops.
            if (this.IsSalesPeriod() && this.isTimeOut == false )
            {
                // updateTime is written by GetTimeLeft inside SetTimer and is compared here with
                // the server time from SVTime.
                if ( this.updateTime <= TSingleton<SVTime>.Instance.GetNow() )
                {
                    this.SetTimer();
                }
            }
        }

        /// <summary>
        /// アイテムを更新
        /// </summary>
        protected override bool updateItem()
        {
            // Drops pending file-load callbacks under this item before new loads are registered
            // with it.
            FileLoader loader = ServiceLocator<FileLoader>.instance;
            if (loader != null) {
                loader.removeCallback(this);
            }
            //剣をウエポンに変える
            bool isWeapon = false;
            // Cleared first, so no timer or button state from a previous itemIndex survives an
            // early return below.
            isTimeOut = true;
            gachaInfoLeft = null;
            gachaInfoRight = null;

            var categoryData = TSceneBaseBehaviourSingleton<Gacha>.Instance.CurrentCategoryData;
            if (categoryData == null)
            {
                // false is returned when there is no category, when the index is past the group
                // list, or when the group is null.
                return false;
            }
            if (categoryData.group_data_list.Count <= this.itemIndex)
            {
                return false;
            }
            gachaGroupData = categoryData.group_data_list[this.itemIndex];
            if (gachaGroupData == null)
            {
                return false;
            }

            // Relies on gacha_info_list holding at least one entry.
            groupTopData = gachaGroupData.gacha_info_list[0];

            // The banner stays hidden until a texture arrives. A null result falls back to the
            // blank banner asset, and both callbacks check bannerTexture for null before using it.
            this.bannerTexture.enabled = false;
            TSingleton<BannerCache>.Instance.LoadBannerTex(groupTopData.image_l_url, delegate(Texture2D _texture) {
                if( _texture != null) {
                    if( this.bannerTexture != null) {
                        this.bannerTexture.enabled = true;
                        this.bannerTexture.mainTexture = _texture;
                    }
                }
                else {
                    TextureMgr.loadAsync("05_Image_Assets/banner/Blank", delegate(Texture2D tex) {
                        if( tex != null && this.bannerTexture != null) {
                            this.bannerTexture.enabled = true;
                            this.bannerTexture.mainTexture = tex;
                        }
                    }, this);
                }
            });

            // Two buttons are only possible when the group has more than one gacha.
            if (1 < this.gachaGroupData.gacha_info_list.Count) {
                if (TSceneBaseBehaviourSingleton<Gacha>.Instance.GachaSelector.IsArthurGachaGroup(this.gachaGroupData.gacha_info_list[0].groupid)) {
                    // Arthur系のガチャは情報の小さい方を左ボタンに割り当てる。
                    this.gachaInfoLeft = (this.gachaInfoRight = this.gachaGroupData.gacha_info_list[0]);
                    for (int i = 1; i < this.gachaGroupData.gacha_info_list.Count; i++) {
                        proto.GachaInfo info = this.gachaGroupData.gacha_info_list[i];
                        if ((this.gachaInfoLeft.card_num != info.card_num) && (this.gachaInfoLeft.card_num_max != info.card_num_max) ) {
                            this.gachaInfoRight = info;
                            break;
                        }
                    }

                    // 左がCP少ない表示になるようにせんといかんから
                    if (this.gachaInfoRight.card_num < this.gachaInfoLeft.card_num) {
                        proto.GachaInfo swap = this.gachaInfoLeft;
                        this.gachaInfoLeft = this.gachaInfoRight;
                        this.gachaInfoRight = swap;
                    }

                    isWeapon = true;
                } else {
                    // Victoria系のガチャ。
                    this.gachaInfoLeft = this.gachaGroupData.gacha_info_list[0];
                    // Non-Arthur groups simply use the first two entries in list order.
                    this.gachaInfoRight = this.gachaGroupData.gacha_info_list[1];
                }

                // 引く回数が多い方を右ボタンに割り当てている
                int num1 = this.GetGachaNum(this.gachaInfoLeft);
                int num2 = this.GetGachaNum(this.gachaInfoRight);
                // Two buttons appear only when the right count is strictly larger. Equal counts,
                // as when the Arthur scan found no differing entry, fall back to one button
                // showing the left gacha.
                if ( num1 < num2)
                {
                    this.SetDispTwoButton(this.gachaInfoLeft, num1, this.gachaInfoRight, num2, isWeapon);
                }
                else
                {
                    this.SetDispOneButton(this.gachaInfoLeft, num1, isWeapon);
                }
            } else {
                // 通常のガチャ１ボタンの時
                this.gachaInfoLeft = this.gachaGroupData.gacha_info_list[0];
                // A single gacha always gets the one-button layout.
                this.SetDispOneButton(this.gachaInfoLeft, this.GetGachaNum(this.gachaInfoLeft), isWeapon);
            }
            
            //個数が引く回数設定をしてたらアイテム一覧ボタン非表示
            lineupBtn.SetActive(this.gachaInfoLeft.user_select_max == 0 || false);
            
            if (this.IsSalesPeriod())
            {
                // 販売期間ありなガチャ
                this.SetTimer();
            }
            else
            {
                // 販売期間無しガチャ
                this.SetNoDeadline();
            }
            return true;
        }

        // 宣伝画像を押した通知
        // 宣伝ページへ
        void onClickBanner()
        {
            // Does nothing without a group, a top entry or a non-empty info_url.
            if (gachaGroupData == null || groupTopData == null || groupTopData.info_url == null || groupTopData.info_url.Length == 0)
            {
                return;
            }

            TSingleton<WebMgr>.Instance.openWeb(groupTopData.info_url, true);
        }

	// Arthur pickup ガチャのピックアップ対象を選択するウィンドウを表示する。
	private void openArthurSelectWindow( proto.GachaInfo info )
	{
		// Captured for the load callback, which runs after the window prefab has loaded.
		proto.GachaInfo g = info;
        // 読込み終わった時に親を確認してOpenする
        UIMgr.create2DAsync("Gacha_ArthurSelectWindow", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
        {
            // No window is opened if loading failed or the prefab lacks ArthurPickupCheckWindow.
            if( obj == null ){ return; }

            ui.cmn.ArthurPickupCheckWindow script = obj.GetComponent<ui.cmn.ArthurPickupCheckWindow>();
            if( script == null ){ return; }

            script.Open( g.groupid );
            // The created object is destroyed once its close animation ends, so each click builds
            // a fresh window.
            script.endedCloseAnimationFunc += () =>
            {
                UnityEngine.Object.Destroy( obj );    
            };
        }, null);
	}

        //　ガチャ情報を押してデータを選択する
        void OnClickLeft()
        {
            if (this.gachaGroupData == null || this.gachaInfoLeft == null)
            {
                return;
            }
            
            // A user_select_max of 0 selects the gacha at once. Any other value asks the player
            // first through the Arthur select window, which receives only the group ID. The decide
            // sound plays on both paths.
            if (this.gachaInfoLeft.user_select_max == 0 ) {
                //　回数選択をしていない場合はチェック無し
                TSceneBaseBehaviourSingleton<Gacha>.Instance.SelectGachaGroup(this.gachaInfoLeft);
            } else {
                //　回数選択をしている場合は確認して
				this.openArthurSelectWindow( this.gachaInfoLeft );
            }
            
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
        }

        //　ガチャ情報を押してデータを選択する
        void OnClickRight()
        {
            if (this.gachaGroupData == null || this.gachaInfoRight == null)
            {
                return;
            }

            // Same routing as OnClickLeft, for the right-hand gacha.
            if (this.gachaInfoRight.user_select_max == 0 ) {
                //　回数選択をしていない場合はチェック無し
                TSceneBaseBehaviourSingleton<Gacha>.Instance.SelectGachaGroup(this.gachaInfoRight);
            } else {
                //　回数選択をしている場合は確認して
				this.openArthurSelectWindow( this.gachaInfoRight );
            }
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);

        }
        
        // ラインナップを押した通知
        void OnClickLineup()
        {
            if (this.gachaGroupData == null || this.groupTopData == null)
            {
                return;
            }
            // The lineup opens for the top entry's gachaid together with the whole group.
            TSceneBaseBehaviourSingleton<Gacha>.Instance.SelectGachaLineup(this.groupTopData.gachaid, this.gachaGroupData);
            Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
        }
        
        // ガチャの引ける回数を求める
        private int GetGachaNum(proto.GachaInfo gachaInfo)
        {
            // 表示回数の初期値
            int num = 0;

            // ガチャ回数上限が等しいかったらマックス
            if (gachaInfo.card_num == gachaInfo.card_num_max)
            {
                // Fixed-size draws: when card_num equals card_num_max, that value is shown
                // whatever the player can afford.
                num = gachaInfo.card_num_max;
            }
            else
            {
                // 現在引ける回数を取得
                num = GachaCalculator.PossibleExecutionNum(gachaInfo);
                
                // 求めた回数が回数上限よりも大きかったら回数上限に変更
                if (gachaInfo.card_num_max < num)
                {
                    // Otherwise the count from PossibleExecutionNum is clamped into card_num to
                    // card_num_max. With card_num 10 and card_num_max 100, 150 gives 100, 35 stays
                    // 35 and 3 becomes 10.
                    num = gachaInfo.card_num_max;
                }
                else if (num < gachaInfo.card_num)
                {
                    // 求めた回数がCP上限よりも小さかったら、CPに強制的に戻す
                    if (gachaInfo.card_num != gachaInfo.card_num_max)
                    {
                        num = gachaInfo.card_num;
                    }
                }
            }

            return num;
        }

        // 表示ボタン数をボタン一つにする
        private void SetDispOneButton(proto.GachaInfo gachaInfo, int num, bool isWeapon)
        {
            this.buttonOneGroup.SetActive(true);
            this.buttonTwoGroup.SetActive(false);
            
            // Only the center number is written; the two-button numbers keep their old values
            // while hidden.
            this.buttonCenterNum.updateNumber((long)num);
            
            // The weapon marker appears on the center button only for Arthur groups, and the right
            // marker is always hidden in this layout.
            this.buttonCenterAtherType.SetActive(isWeapon);
            this.buttonRightAtherType.SetActive(false);
            
            // アニメーションはトグルからの呼び出しだと、トグルがアクティブじゃないといかんのですが、
            // 多分、次回更新時に、更新されちゃうので、エラー吐かんだろう・・・多分
            if (isWeapon)
            {
                // Calling Stop before Play restarts the animation from its start on each refresh.
                this.buttonCenterAtherTypeAnim.Stop();
                this.buttonCenterAtherTypeAnim.Play();
            }
        }

        // 表示ボタン数をボタン二つにする
        private void SetDispTwoButton(proto.GachaInfo gachaInfo, int num, proto.GachaInfo gachaInfo2, int num2, bool isWeapon)
        {
            this.buttonOneGroup.SetActive(false);
            this.buttonTwoGroup.SetActive(true);
            
            this.buttonLeftNum.updateNumber((long)num);
            this.buttonRightNum.updateNumber((long)num2);

            // In the two-button layout the weapon marker goes on the right button.
            this.buttonRightAtherType.SetActive(isWeapon);
            this.buttonCenterAtherType.SetActive(false);

            // アニメーションはトグルからの呼び出しだと、トグルがアクティブじゃないといかんのですが、
            // 多分、次回更新時に、更新されちゃうので、エラー吐かんだろう・・・多分
            if (isWeapon)
            {
                this.buttonRightAtherTypeAnim.Stop();
                this.buttonRightAtherTypeAnim.Play();
            }
        }
        
        /// <summary>
        /// 販売期限の有無を判定する
        /// </summary>
        /// <returns>true 期日ありのガチャ</returns>
        private bool IsSalesPeriod()
        {
            // An end_time of -1 marks a gacha without a deadline; a missing top entry also counts
            // as none.
            return groupTopData != null && groupTopData.end_time != -1;
        }
            
        //　タイマー表示
        private void SetTimer()
        {
            GachaMgr gachaMgr = ServiceLocator<GachaMgr>.instance;
            // Without a GachaMgr, the label and isTimeOut are left as they are.
            if (gachaMgr == null)
            {
                return;
            }
            //　時間を更新
            string strTime = string.Empty;
            // GetTimeLeft returns whether the deadline has passed, and writes updateTime and the
            // remaining-time text through its ref arguments.
            isTimeOut = TSingleton<SVTime>.Instance.GetTimeLeft(groupTopData.end_time, ref this.updateTime, ref strTime );

            //　ガチャに出している時間は残り日数＋残り時間
            if (isTimeOut)
            {
                // Once timed out, both draw layouts are hidden and the label switches to the
                // timed-out text.
                this.buttonOneGroup.SetActive(false);
                this.buttonTwoGroup.SetActive(false);
                this.infoLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 40, 1 );
            }
            else
            {
                // Otherwise the label shows the remaining-time text from GetTimeLeft.
                this.infoLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 40, 0, strTime );
            }
        }
        
        /// <summary>
        /// 無期限期間表示にする
        /// </summary>
        private void SetNoDeadline()
        {
            // isTimeOut is false here, but Update still does nothing because IsSalesPeriod is
            // false for these gachas. The label uses the countdown format with --- in place of a
            // time.
            isTimeOut = false;
            this.infoLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 40, 0, "---");
        }
    }
}

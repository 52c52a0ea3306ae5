using System;
using System.Collections.Generic;
using System.Linq;
using fusion;
using ui.common;
using UnityEngine;

namespace ui.gacha
{
    /// <summary>
    /// アーサーガチャ購入用確認ウィンドウ
    /// </summary>
    public class ArthurGachaCheckWindow : IGachaCheckWindow
    {
        /// <summary>
        /// 確認文言のラベル
        /// </summary>
        [SerializeField] private UILabel bodyLabel;

        /// <summary>
        /// サービスアイコンのリンクオブジェクト配列
        /// </summary>
        /// <remarks>
        /// 配列の並び順
        /// 0 : あーさー素材
        /// 1 : あーさー傭兵
        /// 2 : あーさー成金
        /// 3 : あーさー盗賊
        /// 4 : あーさー歌姫
        /// 5 : あーさー
        /// </remarks>
        [SerializeField] private Transform[] serviceIconLinks;

        /// <summary>
        /// 引く回数ラベル配列
        /// </summary>
        /// <remarks>
        /// 配列の並び順
        /// 0 : あーさー素材
        /// 1 : あーさー傭兵
        /// 2 : あーさー成金
        /// 3 : あーさー盗賊
        /// 4 : あーさー歌姫
        /// 5 : あーさー
        /// </remarks>
        [SerializeField] private UILabel[] numberPriceLabels;

        /// <summary>
        /// 値段ラベル配列
        /// </summary>
        /// <remarks>
        /// 配列の並び順
        /// 0 : あーさー素材
        /// 1 : あーさー傭兵
        /// 2 : あーさー成金
        /// 3 : あーさー盗賊
        /// 4 : あーさー歌姫
        /// 5 : あーさー
        /// </remarks>
        [SerializeField] private UILabel[] priceLabels;

        /// <summary>
        /// 所持クリスタル数ラベル
        /// </summary>
        [SerializeField] private UILabel haveCrystalLabel;

        /// <summary>
        /// サービスアイコンリスト
        /// </summary>
        private List<GameObject> serviceIconList;

        /// <summary>
        /// ガチャ情報リスト
        /// </summary>
        private List<proto.GachaInfo> gachaInfoList;

        /// <summary>
        /// 初期化を行う
        /// </summary>
        /// <returns>True:成功、False:失敗</returns>
        protected override bool DoInitialize()
        {
            serviceIconList = new List<GameObject>(new GameObject[numberPriceLabels.Length]);

            // One bonus icon is created per price label, so serviceIconLinks must have at least as
            // many entries as numberPriceLabels.
            foreach (var index in Enumerable.Range(0, numberPriceLabels.Length))
            {
                // Each async creation is counted as a pending wait and ended in the callback,
                // including on failure, so initialisation never stalls.
                InitWait();

                UIMgr.create2DAsync("Gacha_Pop01", serviceIconLinks[index], delegate (GameObject obj)
                {
                    if (obj == null)
                    {
                        InitWaitEnd();
                        return;
                    }

                    obj.SetActive(false);
                    // Icons are stored at their own slot index, whatever order the loads finish in.
                    serviceIconList[index] = obj;
                    InitWaitEnd();
                }, this);
            }

            return true;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        protected override void DoNotifyBack()
        {
            OnCloseButton(null);
        }

        /// <summary>
        /// ガチャの情報をセットする
        /// </summary>
        /// <param name="infos">ガチャの情報</param>
        public override void SetGachaInfos(List<proto.GachaInfo> infos)
        {
            gachaInfoList = infos;

            // The confirmation text is taken from the first entry only; infos must not be empty.
            bodyLabel.text = StrTable.convTag(infos[0].buymsg);

            // 種類ごとのガチャ情報(素材、傭兵、成金、盗賊、歌姫、全部の順)
            var baseGachaInfoList = new List<proto.GachaInfo>();
            // Entries are ordered by arthur_type 0 to 5 to match the label arrays; a missing type
            // yields null here.
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 0));
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 1));
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 2));
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 3));
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 4));
            baseGachaInfoList.Add(infos.FirstOrDefault(a => a.arthur_type == 5));

            foreach (var index in Enumerable.Range(0, numberPriceLabels.Length))
            {
                // サービスアイコン表示/非表示
                if (baseGachaInfoList[index].IsInService())
                {
                    // A slot whose icon has not loaded is left without an icon.
                    if (serviceIconList[index] != null) serviceIconList[index].SetActive(true);
                }
                else
                {
                    if (serviceIconList[index] != null) serviceIconList[index].SetActive(false);
                }

                numberPriceLabels[index].text = StrTable.getString(StrTable.MAIN_ID.GACHA, 11, 0);
                priceLabels[index].text = StrTable.format(StrTable.MAIN_ID.GACHA, 11, 10, baseGachaInfoList[index].price.ToString());
            }

            // 最後にクリスタル表示を更新します
            var userInfo = TSingleton<GameMgr>.getInstance().userInfo;
            // The crystal count shown is paid plus free coins added together.
            haveCrystalLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 1, 1, userInfo.coin + userInfo.coin_free);
        }

        /// <summary>
        /// あーさー傭兵ガチャボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnMercenaryButton(GameObject obj)
        {
            // Each button looks up its own arthur_type; if none matches, null is passed on.
            RunExecGachaEvent(gachaInfoList.FirstOrDefault(a => a.arthur_type == 1));
        }

        /// <summary>
        /// あーさー成金ガチャボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnMillionaireButton(GameObject obj)
        {
            RunExecGachaEvent(gachaInfoList.FirstOrDefault(a => a.arthur_type == 2));
        }

        /// <summary>
        /// あーさー盗賊ガチャボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnThiefButton(GameObject obj)
        {
            RunExecGachaEvent(gachaInfoList.FirstOrDefault(a => a.arthur_type == 3));
        }

        /// <summary>
        /// あーさー歌姫ガチャボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnSingerButton(GameObject obj)
        {
            RunExecGachaEvent(gachaInfoList.FirstOrDefault(a => a.arthur_type == 4));
        }

        /// <summary>
        /// あーさー全部のガチャボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnMixButton(GameObject obj)
        {
            RunExecGachaEvent(gachaInfoList.FirstOrDefault(a => a.arthur_type == 5));
        }

        /// <summary>
        /// 閉じるボタンを押したときのイベント
        /// </summary>
        /// <param name="obj">オブジェクト(未使用)</param>
        private void OnCloseButton(GameObject obj)
        {
            RunCloseButtonEvent();
        }
    }
}

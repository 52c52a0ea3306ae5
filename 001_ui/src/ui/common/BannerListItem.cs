/*
 * Draws the banner of the parent BannerList at this item's index and forwards clicks to it. When
 * the banner texture is not loaded yet, the item hides its texture and subscribes to the banner's
 * notifyLoadTex. notifyBanner_ records that subscription so it can be removed when the item is
 * reused for another index, when the load completes, or when the item is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui.common
{
    public class BannerListItem : DynamicListItem
    {
        [SerializeField] BannerList m_parent;

        [SerializeField] UITexture m_cmn_banner_tex;

        /// <summary>
        /// Banner whose notifyLoadTex this item is subscribed to, or null when no subscription is
        /// pending.
        /// </summary>
        Banner notifyBanner_;

        [SerializeField] UILabel m_quest_label;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(notifyBanner_ != null)
            {
                notifyBanner_.notifyLoadTex -= OnNotifyLoadTex;
                notifyBanner_ = null;
            }
        }

        public override void notifyClick(bool _on)
        {
            base.notifyClick(_on);

            if (_on)
            {
                Banner banner_data = GetBannerData(m_index);
                // A hidden texture means the image has not loaded yet, so a click on it does
                // nothing.
                if (banner_data != null && m_cmn_banner_tex.enabled)
                {
                    banner_data.OnClick();
                }
            }
        }

        /// <summary>
        /// Returns false when the index has no banner. Any earlier subscription is dropped first,
        /// so a reused item never receives the texture of the banner it showed before.
        /// </summary>
        protected override bool updateItem()
        {
            Banner banner_data = GetBannerData(m_index);
            if (banner_data == null)
            {
                return false;
            }

            // データ通知受付解除
            if(notifyBanner_ != null){
                notifyBanner_.notifyLoadTex -= OnNotifyLoadTex;
                notifyBanner_ = null;
            }


            // データ通知受付開始
            m_cmn_banner_tex.gameObject.SetActive(true);
            m_cmn_banner_tex.mainTexture = banner_data.tex;
            if (banner_data.tex == null)
            {
                banner_data.notifyLoadTex += OnNotifyLoadTex;
                notifyBanner_ = banner_data;
                m_cmn_banner_tex.enabled = false;
            }
            else
            { 
                m_cmn_banner_tex.enabled = true;
                // Point filtering is set on the texture object itself, not on this widget.
                banner_data.tex.filterMode = FilterMode.Point;
            }

            if (m_quest_label != null)
            {
                // バナーの種類によって表示形式を切り替える
                if (banner_data.disp == Banner.DISP.QuestBanner)
                {
                    m_quest_label.text = StrTable.convTag(banner_data.quest_info.title);
                }
                else
                {
                    m_quest_label.text = string.Empty;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null when there is no parent, the parent has no list, or idx is at or past the
        /// end of the list.
        /// </summary>
        protected Banner GetBannerData(int idx)
        {
            if (m_parent == null)
            {
                return null;
            }

            List<Banner> banner_list = m_parent.GetBannerList();

            if (banner_list == null)
            {
                return null;
            }

            if (banner_list.Count <= idx)
            {
                return null;
            }

            return banner_list[idx];
        }

        /// <summary>
        /// Unsubscribes before anything else, so the handler runs once per load. A null texture
        /// leaves the widget hidden.
        /// </summary>
        protected void OnNotifyLoadTex(Texture2D _loadedtex)
        {
            notifyBanner_.notifyLoadTex -= OnNotifyLoadTex; 
            notifyBanner_ = null;

            if (_loadedtex != null)
            {
                m_cmn_banner_tex.enabled = true;
                m_cmn_banner_tex.mainTexture = _loadedtex;
                _loadedtex.filterMode = FilterMode.Point;
            }
        }
    }
}

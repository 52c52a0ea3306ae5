/*
 * Shows a looping list of banners that advances by itself, taken from the BannerCache singleton
 * and optionally narrowed to one event id. SetList picks and filters the banners. SetItemCount
 * then sizes the list for the scroll direction, resets the carousel and the position to the first
 * item, and starts the timer. The Timer coroutine scrolls one item every 5.5 seconds. Pointer over
 * or press stops it and pointer out or release restarts it, so the list does not move under the
 * user's hand. Items read their data back through GetBannerList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ui;

namespace ui.common
{
    public class BannerList : DynamicLoopList
    {
        /// <summary>
        /// Optional page indicator. Every use checks it for null, and it is told the current
        /// item_index after a scroll.
        /// </summary>
        [SerializeField] Menu_Carousel carousel;

        /// <summary>
        /// True while the Timer coroutine runs, so StopTimer only stops a coroutine that SetTimer
        /// started.
        /// </summary>
        bool m_timer;
        List<Banner> m_banner_list;

        public BannerCache.KIND kind { get; private set; }
        public int eventid { get; private set; }

        public override void onMouseOver()
        {
            StopTimer();
            base.onMouseOver();
        }
        public override void onMouseOut()
        {
            SetTimer();
            base.onMouseOut();
        }
        public override void onPress()
        {
            StopTimer();
            base.onPress();
        }
        public override void onRelease()
        {
            SetTimer();
            base.onRelease();
        }

        /// <summary>
        /// Stores kind and eventid, then fetches that kind's list without creating the cache; with
        /// no cache the list stays null. An eventid of 0 or less keeps the whole list. A positive
        /// one keeps only banners whose banner_info has that eventid and skips entries with no
        /// banner_info. Call SetItemCount afterwards to rebuild the items.
        /// </summary>
        public void SetList(BannerCache.KIND kind, int eventid)
        {
            this.kind = kind;
            this.eventid = eventid;

            m_banner_list = (TSingleton<BannerCache>.instanceNoCreate != null) ? TSingleton<BannerCache>.instanceNoCreate.GetBannerList(this.kind) : null;

            if (m_banner_list != null && 0 < eventid)
            {
                List<Banner> banners = new List<Banner>();

                for (int i = 0; i < m_banner_list.Count; i++)
                {
                    if (m_banner_list[i].banner_info != null)
                    {
                        if (m_banner_list[i].banner_info.eventid == eventid)
                        {
                            banners.Add(m_banner_list[i]);
                        }
                    }
                }
                // The filtered result is a new list, so the list fetched from the cache is not
                // modified here.
                m_banner_list = banners;
            }
        }

        protected override void updateScroll()
        {
            base.updateScroll();

            if (carousel != null)
            {
                carousel.CaruselUpdate(item_index);
            }
        }

        /// <summary>
        /// リストアイテムの項目数を設定する
        /// </summary>
        public void SetItemCount()
        {
            int bannerCount = (m_banner_list != null) ? m_banner_list.Count : 0;

            setItemCount(0);
            switch (m_scroll)
            {
                case SCROLL.H:
                case SCROLL.HV:
                    setItemCount(bannerCount, bannerCount);
                    break;
                case SCROLL.V:
                    setItemCount(bannerCount);
                    break;
            }

            if (carousel != null)
            {
                carousel.InitCarousel(bannerCount);
            }

            setItemIndex(0, 0, false);

            // Runs after the item count is set, because SetTimer decides from item_count.
            SetTimer();
        }

        public List<Banner> GetBannerList()
        {
            return m_banner_list;
        }

        /// <summary>
        /// バナー切り替えの自動再生
        /// </summary>
        public void SetTimer()
        {
            StopTimer();

            // With one banner or none there is nothing to rotate, so no timer runs.
            if (1 < item_count)
            {
                // Started by name so that StopCoroutine with the same name can stop it.
                StartCoroutine("Timer");
                m_timer = true;
            }
        }
        public void StopTimer()
        {
            if (m_timer)
            {
                StopCoroutine("Timer");
                m_timer = false;
            }
        }
        IEnumerator Timer()
        {
            // The first wait delays the first change by 5.5 seconds instead of scrolling at once.
            yield return new WaitForSeconds(5.5f);

            while (true)
            {
                Scroll();
                yield return new WaitForSeconds(5.5f);
            }
        }
        void Scroll()
        {
            switch (m_scroll)
            {
                case SCROLL.H:
                case SCROLL.HV:
                    // Targets one item width further along negative x from the current scroll
                    // position, then updates the carousel with item_index.
                    setTarget(getScrollPos() + new Vector3(-m_im_w, 0), true);
                    if (carousel != null)
                    {
                        carousel.CaruselUpdate(item_index);
                    }
                    break;
                case SCROLL.V:
                    // Vertical lists move one item height along positive y and do not update the
                    // carousel here.
                    setTarget(getScrollPos() + new Vector3(0, m_im_h), true);
                    break;
            }
        }
    }
}

/*
 * Draws a row of page indicator marks by cloning a hidden template PageMarkItem once per page,
 * centring the row and lighting only the selected page's mark. SetPageCount and SetSelectIndex
 * store their arguments before any check, so calls made before Awake are replayed there after the
 * template is hidden. Shrinking the count destroys marks from the end and pulls the selection back
 * into the new range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ui.common
{
	public class PageMark : INSMonoBehaviour
	{
		/// <summary>
		/// Template cloned for each page; it stays inactive and is destroyed in OnDestroy.
		/// </summary>
		[SerializeField] private PageMarkItem originalMark = null;

        private int lastSelectIndex = 0;
        private int lastMarkCount = 0;
        

        private List<PageMarkItem> pageMarkItems = new List<PageMarkItem>();
        public int PageCount
        {
            get { return pageMarkItems.Count; }
        }
        public int SelectIndex { get; private set; }

        protected override void OnDestroy()
        {
            if( originalMark != null )
            {
                Destroy(originalMark.gameObject);
                originalMark = null;
            }

            base.OnDestroy();
        }

        void Awake()
        {
            if (originalMark == null) return;

            originalMark.gameObject.SetActive(false);

            SetPageCount( lastMarkCount );
            SetSelectIndex( lastSelectIndex );
            SelectIndex = lastSelectIndex;
        }

        public void SetSelectIndex( int index )
        {
            lastSelectIndex = index;
            // An index past the current marks is only remembered in lastSelectIndex and leaves
            // SelectIndex unchanged.
            if( index >= pageMarkItems.Count ) return;

            // If any mark has been destroyed elsewhere, nothing changes.
            if( pageMarkItems.Any(item => item == null) ) return;

            foreach( var pageMarkItem in pageMarkItems )
            {
                pageMarkItem.IsMarkEnabled = false;
            }

            pageMarkItems[index].IsMarkEnabled = true;

            SelectIndex = index;
        }

        public void SetPageCount( int count )
        {
            lastMarkCount = count;
            if( originalMark == null )
            {
                return;
            }

            if (count == pageMarkItems.Count)
                return;

            if( count > pageMarkItems.Count ){
                int add_count = count - pageMarkItems.Count;
                for( int i = 0; i < add_count; i++ )
                {
                    GameObject obj = Instantiate(originalMark.gameObject);
                    GameObjectMgr.setTransform( ref obj, this.gameObject.transform, true, true );
                    obj.gameObject.SetActive(true);
                    pageMarkItems.Add(obj.GetComponent<PageMarkItem>());
                }
            }
            else
            {
                // Removes from the end, e.g. going from 5 to 3 destroys the marks at indexes 4 and
                // 3.
                for (int i = pageMarkItems.Count; i > count; i--)
                {
                    var item = pageMarkItems.Last();
                    pageMarkItems.Remove(item);
                    Destroy(item.gameObject);
                }

                if( SelectIndex >= count )
                {
                    // A selection past the new end moves to the last mark; with no marks left it
                    // falls to 0.
                    if( count > 0 ) SetSelectIndex( count - 1 );
                    else SelectIndex = 0;
                }
            }

            CalculatePosition();
        }

        private void CalculatePosition()
        {
            // Marks sit one item width apart, centred on this object: 3 marks of width 20 span 40
            // between first and last centre, so x runs -20, 0, 20.
            Vector2 itemSize = originalMark.GetItemSize();
            float totalWidth = itemSize.x * pageMarkItems.Count;

            //１つ分の大きさは列挙しているだけなので、一個削る
            totalWidth -= itemSize.x;

            //横幅の計算後、中央に配置したいので移動させる
            float posX = -(totalWidth / 2.0f);

            foreach (var item in pageMarkItems)
            {
                item.gameObject.transform.localPosition = new Vector3(posX,0,0);
                posX += itemSize.x;
            }
        }
    }
}

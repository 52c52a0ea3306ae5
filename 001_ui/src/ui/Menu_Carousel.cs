/*
 * Builds a row of page marks for a banner carousel. InitCarousel sizes a base object to fit n
 * marks, clones a template mark n-1 times and centres the group. CaruselUpdate highlights one mark
 * by swapping its sprite name suffix. Clear destroys the clones but keeps the template for reuse.
 * Awake must run before the first InitCarousel, because it measures the base before InitCarousel
 * rescales it.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;

namespace ui
{
	public class Menu_Carousel : INSMonoBehaviour
	{
		[SerializeField]
		private GameObject carouselBaseObj;

		[SerializeField]
		private GameObject markGrpObj;

		[SerializeField]
		private GameObject markOrg;

		[SerializeField]
		private float margin;

		[SerializeField]
		private BannerList banner;

		/// <summary>
		/// Width the base has beyond one mark, measured from the initial layout and added to every
		/// resize.
		/// </summary>
		private float patting;

		private List<GameObject> swipeList = new List<GameObject>();

		void Awake()
		{
			patting = carouselBaseObj.transform.localScale.x - markOrg.transform.localScale.x;
		}

		public void InitCarousel(int _num)
		{
			// One banner or none needs no marks, so the carousel is cleared and hidden.
			if(_num <= 1)
			{
				Clear();
				this.gameObject.SetActive(false);
				return;
			}

			this.gameObject.SetActive(true);

			// The same count keeps the existing marks and their current highlight.
			if(swipeList.Count == _num)
			{
				return;
			}
			Clear();
			float siga = 0f;
			float markScale = markOrg.transform.localScale.x;

			// Example: mark width 10, margin 4, patting 6 and 3 marks give 30 + 8 + 6 = 44.
			carouselBaseObj.transform.localScale = new Vector3(markScale * _num + (_num - 1) * margin + patting,
				                                           carouselBaseObj.transform.localScale.y,
				                                           carouselBaseObj.transform.localScale.z);

			for (int i = 0;i < _num; ++i)
			{
				GameObject obj = null;
										
				// 0番目はメッシュを配置済みのものを使用
				if(i == 0)
				{
					obj = markOrg;
					obj.transform.localPosition = Vector3.zero;
					obj.gameObject.SetActive(true);
				}
				else
				{
					obj = Instantiate(markOrg, Vector3.zero, Quaternion.identity) as GameObject;
					obj.transform.parent = markOrg.transform.parent;
					obj.transform.localPosition = new Vector3(siga, 0,0);
					obj.transform.localScale = markOrg.transform.localScale;
					obj.gameObject.SetActive(true);
				}

				swipeList.Add(obj);

				// siga stops at the last mark's x. With width 10 and margin 4, the marks sit at 0,
				// 14 and 28, siga ends at 28, and the shift below moves them to -14, 0 and 14.
				if(i + 1 < _num)
				{
					siga += markScale + margin;
				}
			}

			// 中央が0になるようにする
			markGrpObj.transform.localPosition = new Vector3( - (siga * 0.5f), 
			                                                  markGrpObj.transform.localPosition.y, 
			                                                  markGrpObj.transform.localPosition.z);
			// Starts with the last mark highlighted.
			CaruselUpdate(_num - 1);
		}

		void Clear()
		{
			for(int i = 0; i < swipeList.Count;++i)
			{
				if(swipeList[i] == markOrg)
				{
					continue;
				}
				Destroy(swipeList[i]);
			}	
            swipeList.Clear();
		}

		/// <summary>
		/// Sprite names must end in a two-digit suffix, which becomes 01 for the mark at _idx and
		/// 00 for the rest, so an out-of-range index leaves every mark at 00.
		/// </summary>
		public void CaruselUpdate(int _idx)
		{	
			for(int i = 0; i < swipeList.Count; ++i)
			{
				string spName = swipeList[i].GetComponent<UISprite>().spriteName;
				if(i == _idx)
				{
					swipeList[i].GetComponent<UISprite>().spriteName = string.Format("{0}{1:d2}",spName.Substring(0,spName.Length - 2),1);
				}
				else
				{
					swipeList[i].GetComponent<UISprite>().spriteName = string.Format("{0}{1:d2}",spName.Substring(0,spName.Length - 2),0);
				}
			}
		}

	}
}

/*
 * Builds a row of page marks by cloning an inactive template mark, and shows the current page by
 * rewriting each clone's sprite-name suffix. InitCarousel creates the clones, and CaruselUpdate
 * restyles them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ui{
    public class BurstSkillGrantInfoCarousel : INSMonoBehaviour {

		[SerializeField]
		private GameObject markBase;

		private List<GameObject> swipeList = new List<GameObject>();

		private void Clear()
		{
			foreach (GameObject child in swipeList)
			{
				Destroy(child);
			}
			swipeList.Clear ();
		}

		/// <summary>
		/// Marks are spaced 57 apart and centred on zero. For size 3 the first offset is -(2 * 57 /
		/// 2) = -57, giving marks at -57, 0 and 57. A size of 0 or 1 leaves no marks, and an
		/// unchanged size keeps the existing marks and their highlight.
		/// </summary>
		public void InitCarousel(int size)
		{
			markBase.gameObject.SetActive(false);

			if (size <= 1)
			{
				Clear();
				return;
			}

			if (swipeList.Count == size)
			{
				return;
			}

			Clear();

			Vector3 offset = Vector3.zero;
			float win_size = 57;
			offset.x -= (size - 1) * win_size/2;
			float win_w = win_size;

			if (swipeList.Count != 0)
			{
				Clear();
			}

			GameObject obj;
			for (int index = 0; index < size; index++)
			{
				obj = Instantiate(markBase, Vector3.zero, Quaternion.identity) as GameObject;
				obj.transform.parent	= markBase.transform.parent;
				obj.transform.localPosition = offset;
				obj.transform.localScale = markBase.transform.localScale;
				obj.SetActive(true);

				swipeList.Add( obj );
				offset.x += win_w;
			}

			// マークの更新
			CaruselUpdate(0);
		}

		/// <summary>
		/// Each sprite name loses its last SPRITE_NAME_LAST_FRAME_NAME_1 characters and gets 01 for
		/// the current index or 02 otherwise. An index outside the list leaves every mark at 02.
		/// </summary>
		public void CaruselUpdate(int current)
		{
			for( int index = 0; index < swipeList.Count; index++ )
			{
				string format = swipeList[index].GetComponent<UISprite>().spriteName;
				if (index == current)
				{
					swipeList[index].GetComponent<UISprite>().spriteName = string.Format("{0}{1:d2}", format.Substring(0, format.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1), 1);
				}
				else
				{
					swipeList[index].GetComponent<UISprite>().spriteName = string.Format("{0}{1:d2}", format.Substring(0, format.Length - (int)ConstValue.SPRITE_NAME_LAST_FRAME_NAME_1), 2);
				}
			}
		}
	}
}

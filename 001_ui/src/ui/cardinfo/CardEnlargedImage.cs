using System.IO;
using UnityEngine;

namespace ui
{
	namespace cardinfo
	{
		/// <summary>
		/// 拡大画像: the full-size art of the card (or buddy) shown in the info window. open() fetches
		/// the image through CardEnlargedImageMgr and shows it once it has arrived; close() hides it.
		/// </summary>
		public class CardEnlargedImage : INSMonoBehaviour
		{
			// 定数.
			private const string MERGE_CHR_PATH = "chr51/";
			private const string PATH_EXTENSION = ".png";
			private const int ENLARGED_CHARA_ID = 51;

			// 拡大表示用画像.
			[SerializeField]
			private UITexture m_texture = null;

			private string m_image_name;	// 表示する画像名.
			private bool m_is_open;

			//! 表示中か.
			public bool isOpen()
			{
				return m_is_open;
			}

			//! カードの拡大画像を設定.
			public void set(int card_id)
			{
				setImageName(TextureMgr.getCardIconName(card_id, ENLARGED_CHARA_ID));
			}

			//! バディの拡大画像を設定.
			public void setBuddy(int buddy_id)
			{
				setImageName(TextureMgr.getBuddyIconName(buddy_id, ENLARGED_CHARA_ID));
			}

			//! 開く: nothing happens while open or when no image is set.
			public void open()
			{
				if (m_is_open || string.IsNullOrEmpty(m_image_name))
				{
					return;
				}

				CardEnlargedImageMgr mgr = ServiceLocator<CardEnlargedImageMgr>.Instance;
				if (mgr == null)
				{
					return;
				}
				mgr.initialize();

				m_is_open = true;
				string image_name = m_image_name;
				string url = TSingleton<SettingsMgr>.instance.settings.res_img_url + MERGE_CHR_PATH + image_name + PATH_EXTENSION;
				if (!mgr.LoadImage(url, (Texture2D tex, string tex_url) =>
				{
					// A reply for an image no longer asked for, or after close, is dropped.
					if (!m_is_open || image_name != m_image_name || tex == null)
					{
						return;
					}
					m_texture.mainTexture = tex;
					m_texture.gameObject.SetActive(true);
				}))
				{
					m_is_open = false;
					return;
				}
				gameObject.SetActive(true);
			}

			//! 閉じる.
			public void close()
			{
				m_is_open = false;
				if (m_texture != null)
				{
					m_texture.mainTexture = null;
					m_texture.gameObject.SetActive(false);
				}
				gameObject.SetActive(false);
			}

			private void setImageName(string res_name)
			{
				string name = string.IsNullOrEmpty(res_name) ? null : Path.GetFileName(res_name);
				if (name == m_image_name)
				{
					return;
				}
				// Another picture: what is shown now no longer belongs to it.
				if (m_is_open)
				{
					close();
				}
				m_image_name = name;
			}
		}
	}
}

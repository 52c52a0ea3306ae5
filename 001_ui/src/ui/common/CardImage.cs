/*
 * Shows a card's icon and background from its CSV record, optionally with server card info, and
 * resolves the card from ids, unique ids or info objects. Every setter funnels into _setDataFromID
 * and _setData, which call updateImage only when the card id changes. updateImage asks TextureMgr
 * for the icon and background. When a shared CardImageRenderer is attached, it first prepares the
 * renderer and then routes the loaded textures through it, so the displayed image can be the
 * rendered composite.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ui.common
{
	public class CardImage : IconAsyncImage
	{
		protected int m_size;
		protected bool m_is_max;
		protected proto.CardInfo m_info;
		protected CardCsvData m_data;

		private GameObject rendererObj;
		private CardImageRenderer rendererImpl;

		public CardImage()
		{
		}

		public proto.CardInfo Info
		{
			get
			{
				return m_info;
			}
		}

		public CardCsvData Data
		{
			get
			{
				return m_data;
			}
		}

		/// <summary>
		/// Releases first so old data and the renderer reference are dropped. The size and max flag
		/// then steer later icon loads.
		/// </summary>
		public virtual bool initialize(int size, bool isMax)
		{
			release();
			m_size = size;
			m_is_max = isMax;
			return true;
		}

		public override void release()
		{
			m_info = null;
			m_data = null;

			DestroyRenderer();
		}

		public override bool isValid()
		{
			return m_data != null;
		}

		/// <summary>
		/// RendererInstance can return null while its asset is still loading; rendererImpl then
		/// stays null and updateImage skips the renderer.
		/// </summary>
		public virtual void CreateRenderer(string caller)
		{
			rendererImpl = CardImageRenderer.RendererInstance;
		}

		/// <summary>
		/// Only the reference is dropped; the shared renderer object survives.
		/// </summary>
		public virtual void DestroyRenderer()
		{
			if (rendererImpl != null)
			{
				rendererImpl = null;
			}
			if (rendererObj != null)
			{
				UnityEngine.Object.Destroy(rendererObj);
				rendererObj = null;
			}
		}

		public virtual void ResetRenderer()
		{
			if (rendererImpl != null)
			{
				rendererImpl.Reset();
			}
		}

		public virtual void SetRendererActive(bool isActive)
		{
			if (rendererImpl != null)
			{
				rendererImpl.SetActive(isActive);
			}
		}

		public virtual void UpdateRenderer()
		{
			// Reloads only when the renderer shows a different picture; does nothing while no
			// renderer exists.
			if (Data != null && rendererImpl != null && Data.pict_id.normal != rendererImpl.PictID)
			{
				updateImage();
			}
		}

		/// <summary>
		/// Clearing m_info makes icon loads use the CSV record.
		/// </summary>
		public void setData(CardCsvData data)
		{
			m_info = null;
			_setData(data);
		}

		public bool setDataFromID(int cardId)
		{
			m_info = null;
			return _setDataFromID(cardId);
		}

		public bool setDataFromUniqID(long uniqId)
		{
			return _setDataFromUniqID(uniqId);
		}

		public bool setDataFromID(long uniqId, int cardId)
		{
			return _setDataFromID(uniqId, cardId);
		}

		public bool setDataFromCardInfo(proto.CardInfo info)
		{
			return _setDataFromCardInfo(info);
		}

		public bool setDataFromPartnerCardInfo(proto.PartnerCardInfo partnerInfo)
		{
			return _setDataFromPartnerCardInfo(partnerInfo);
		}

		public void setImage(int size, bool isMax)
		{
			m_size = size;
			m_is_max = isMax;
			updateImage();
		}

		/// <summary>
		/// Skips the reload when the same card id is already shown. A null record makes isValid
		/// false, and updateImage then clears both images.
		/// </summary>
		protected virtual void _setData(CardCsvData data)
		{
			if (isValid() && data != null && data.id == m_data.id)
			{
				return;
			}
			m_data = data;
			setImage(m_size, m_is_max);
		}

		/// <summary>
		/// An unknown id clears the display and returns false.
		/// </summary>
		protected virtual bool _setDataFromID(int cardId)
		{
			if (isValid() && cardId == m_data.id)
			{
				return true;
			}
			CardDataContainer cardDataContainer = TSingleton<CardDataContainer>.Instance;
			CardCsvData cardCsvData = cardDataContainer.getCardCsvData(cardId);
			if (cardCsvData == null)
			{
				_setData(null);
				return false;
			}
			_setData(cardCsvData);
			return true;
		}

		protected virtual bool _setDataFromUniqID(long uniqId)
		{
			if (this.m_info != null && uniqId == this.m_info.uniqid)
			{
				return true;
			}
			proto.CardInfo cardInfoFromID = CardUtility.GetCardInfoFromID(uniqId, 0, 0);
			return this._setDataFromCardInfo(cardInfoFromID);
		}

		protected virtual bool _setDataFromID(long uniqId, int cardId)
		{
			// A matching unique id short-circuits, unless CardMgr reports the card id as a stack
			// card; in that case the info is fetched again.
			if (m_info != null && uniqId == m_info.uniqid && !TSingleton<CardMgr>.Instance.isStackCard(cardId))
			{
				return true;
			}
			proto.CardInfo cardInfoFromID = CardUtility.GetCardInfoFromID(uniqId, cardId, 0);
			return _setDataFromCardInfo(cardInfoFromID);
		}

		/// <summary>
		/// The info is stored before delegating, so it picks the icon path. If its card id equals
		/// the current one, _setDataFromID returns early and nothing reloads.
		/// </summary>
		protected virtual bool _setDataFromCardInfo(proto.CardInfo info)
		{
			this.m_info = info;
			if (this.m_info == null)
			{
				this._setData(null);
				return false;
			}
			return this._setDataFromID(this.m_info.cardid);
		}

		protected virtual bool _setDataFromPartnerCardInfo(proto.PartnerCardInfo partnerInfo)
		{
			m_info = CardUtility.ConvPartnerCardInfoToCardInfo(partnerInfo);
			if (m_info == null)
			{
				_setData(null);
				return false;
			}
			return _setDataFromID(m_info.cardid);
		}

		/// <summary>
		/// The icon load waits until the renderer has finished SetupImage, so the prefab exists
		/// before SetCharImage is called. Without a renderer it loads at once. The loading display
		/// appears only if loading has not already ended by the time these calls return.
		/// </summary>
		protected override void updateImage()
		{
			string loadIconPath = getLoadIconPath();
			m_is_load_end = false;
			if (m_img != null)
			{
				m_img.enabled = false;
			}
			if (m_bg_img != null)
			{
				m_bg_img.enabled = false;
			}
			if (isValid() && !string.IsNullOrEmpty(loadIconPath))
			{
				m_last_load_icon_path = loadIconPath;
				System.Action callback = delegate()
				{
					if (this.m_info != null)
					{
						TextureMgr.loadCardIconAsync(this.m_info, this.m_size, this.onLoadIcon, this);
					}
					else
					{
						TextureMgr.loadCardIconAsync(this.m_data, this.m_size, this.m_is_max, this.onLoadIcon, this);
					}
				};

				if (rendererImpl != null)
				{
					rendererImpl.SetupImage(m_data.pict_id.normal, m_data.rarity, callback);
				}
				else
				{
					callback();
				}
				if (!m_is_load_end)
				{
					setLoadingDisplay();
				}
				if (m_bg_img != null)
				{
					TextureMgr.loadCardBGAsync(m_data, m_size, onLoadBG, this);
				}
			}
			else
			{
				m_last_load_icon_path = string.Empty;
				onLoadIcon(null);
				onLoadBG(null);
			}
		}

		protected override void setLoadingDisplay()
		{
			if (rendererImpl != null)
			{
				// A null character image resets the renderer, unless Live2D is mid-load.
				rendererImpl.SetCharImage(null);
			}
			base.setLoadingDisplay();
		}

		protected override void _onLoadIcon(Texture2D texture)
		{
			// With no texture, it falls back to the renderer's output and hides the image if that
			// is also null.
			if (null == texture)
			{
				if (m_img != null)
				{
					m_img.enabled = true;

					m_img.texture = null;
					if (rendererImpl != null)
					{
						m_img.texture = rendererImpl.GetImageTexture();
					}

					if (null == m_img.texture)
					{
						m_img.enabled = false;
					}
				}
				return;
			}
			// Only the texture whose name matches the last requested path is applied, so a late
			// load for a previous card is ignored.
			if (texture.name == Path.GetFileName(m_last_load_icon_path) && m_img != null)
			{
				m_img.enabled = true;
				if (m_img.texture == null || texture.name != m_img.texture.name)
				{
					m_img.texture = texture;
				}

				// The texture goes to the renderer, and the image then shows the renderer's
				// output: the RenderTexture when one is bound, otherwise this same character
				// texture.
				if (rendererImpl != null)
				{
					rendererImpl.SetCharImage(texture);
					m_img.texture = rendererImpl.GetImageTexture();
				}
			}
		}

		protected override void _onLoadBG(Texture2D texture)
		{
			base._onLoadBG(texture);

			if (rendererImpl != null)
			{
				rendererImpl.SetBackImage(texture);
			}
		}

		protected override string getLoadIconPath()
		{
			if (isValid())
			{
				// Server card info takes precedence over the CSV record when present.
				if (m_info != null)
				{
					return TextureMgr.getCardIconName(m_info, m_size);
				}
				return TextureMgr.getCardIconName(m_data, m_size, m_is_max);
			}
			return string.Empty;

		}

		protected override string getLoadIconBGPath()
		{
			if (isValid())
			{
				return TextureMgr.getCardBGName(m_data, m_size);
			}
			return string.Empty;
		}
	}
}

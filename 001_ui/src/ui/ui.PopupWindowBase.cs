/*
 * Base for popup windows bound to a PopupModel. On initialize it subscribes to GameMgr's coin
 * updates and redraws from the current popup whenever a coin count arrives. UpdateUI activates the
 * object and fills the title, crystal count, body, price, warning, button colour and banner from
 * the parameter dictionary. It then hands off to UpdateUIOverride for subclass fields. Cancel
 * sends the popup's exec through PopupMgr and closes once it answers. Closing or destroying
 * notifies PopupMgr once through noticePopupMgr.
 */
using proto;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
	[RequireComponent(typeof(PopupModel))]
	public class PopupWindowBase : WindowBase
	{
		[SerializeField]
		private UILabel m_title;

		[SerializeField]
		private UILabel m_crystal_num;

		[SerializeField]
		protected UILabel m_body;

		[SerializeField]
		private UILabel m_price;

		[SerializeField]
		private UILabel m_warning_lbl;

		[SerializeField]
		private UITexture m_bunner_texture;

		[SerializeField]
		private WidgetChildColorChange m_btn_color;

		public Action clickBannerButtonEvent = delegate
		{
		};

		/// <summary>
		/// Guards noticePopupMgr so PopupMgr.OnClose runs once, even though both OnClosed and
		/// DoDestroy call it.
		/// </summary>
		private bool m_is_notice_popupmgr;

		private Color disable_color = Color.gray;

		private Color enable_color = Color.white;

		/// <summary>
		/// True from a cancel press until PopupMgr's callback, so repeated presses send nothing
		/// more.
		/// </summary>
		protected bool is_busy;

		protected override bool DoInitialize()
		{
			// With this turned off, back reaches DoNotifyBack below, which runs the cancel path.
			this.isBackButtonAutoClose = false;
			TSingleton<GameMgr>.Instance.onUserInfoCoinReceiveCallback += new Action<UserInfo>(this.updateUserInfoCoinReceived);
			return base.DoInitialize();
		}

		private void updateUserInfoCoinReceived(UserInfo userInfo)
		{
			PopupMgr instance = ServiceLocator<PopupMgr>.Instance;
			this.UpdateUI(PopupModel.CreateUpdateDictionaly(instance.currentPopupInfo));
		}

		protected void UpdateUI(Dictionary<string, string> param)
		{
			base.gameObject.SetActive(true);
			if (this.m_title != null && param.ContainsKey(PopupModel.UpdateParam.Title))
			{
				this.m_title.text = StrTable.convTag(param[PopupModel.UpdateParam.Title]);
			}
			if (this.m_crystal_num != null)
			{
				this.m_crystal_num.text = popup.PopupUtility.coin().ToString();
			}
			if (this.m_body != null)
			{
				// Body is read without a ContainsKey check, unlike the other keys. Every param
				// given to a window with a body label therefore needs a Body entry.
				this.m_body.text = StrTable.convTag(param[PopupModel.UpdateParam.Body]);
			}
			if (this.m_price != null && param.ContainsKey(PopupModel.UpdateParam.Price))
			{
				this.m_price.text = StrTable.format(StrTable.MAIN_ID.POPUP, 0, 1, new object[]
				{
					param[PopupModel.UpdateParam.Price]
				});
			}
			Dbg.LogWarning("■m_warning_lbl = " + this.m_warning_lbl);
			bool notRemainStock = param.ContainsKey(PopupModel.UpdateParam.NotRemainStock);
			bool notEnoughMoney = param.ContainsKey(PopupModel.UpdateParam.NotEnoughMoney);
			if (this.m_warning_lbl != null)
			{
				// Out of stock takes priority over not enough money. warningNo is -1 only when the label
				// stays hidden.
				int warningNo = -1;
				if (notRemainStock)
				{
					warningNo = 1;
				}
				else if (notEnoughMoney)
				{
					warningNo = 0;
				}
				bool showWarning = notRemainStock || notEnoughMoney;
				Dbg.Log("■NotRemainStock = " + notRemainStock);
				Dbg.Log("■NotEnoughMoney = " + notEnoughMoney);
				Dbg.Log("■warning_lbl activeInHierarchy = " + this.m_warning_lbl.gameObject.activeInHierarchy);
				this.m_warning_lbl.gameObject.SetActive(showWarning);
				if (showWarning)
				{
					this.m_warning_lbl.text = StrTable.getString(StrTable.MAIN_ID.POPUP, 0, warningNo);
				}
			}
			if (this.m_btn_color != null)
			{
				// Out of stock greys the button. isBtnEnabled reads this colour back to decide
				// whether the button counts as enabled.
				this.m_btn_color.color = ((!notRemainStock) ? this.enable_color : this.disable_color);
			}
			// The texture is shown at once, and OnLoadTexture hides it again if loading gives
			// null.
			if (this.m_bunner_texture != null && param.ContainsKey(PopupModel.UpdateParam.BannerUrl))
			{
				this.m_bunner_texture.gameObject.SetActive(true);
				this.UpdateUIBanner(param[PopupModel.UpdateParam.BannerUrl]);
			}
			this.UpdateUIOverride(param);
		}

		protected virtual void UpdateUIOverride(Dictionary<string, string> param)
		{
		}

		protected virtual bool isBtnEnabled()
		{
			return this.m_btn_color == null || this.m_btn_color.color == this.enable_color;
		}

		private void UpdateUIBanner(string url)
		{
			Dbg.LogWarning("■UpdateUIBanner URL : " + url);
			TSingleton<BannerCache>.Instance.LoadBannerTex(url, new BannerCache.BannerCallback(this.OnLoadTexture));
		}

		private void OnLoadTexture(Texture2D texture)
		{
			Dbg.LogWarning("■m_bunner_texture = " + texture);
			Dbg.LogWarning("■m_bunner_texture isActive = " + this.m_bunner_texture.gameObject.activeInHierarchy);
			this.m_bunner_texture.gameObject.SetActive(texture != null);
			this.m_bunner_texture.mainTexture = texture;
			Dbg.Log("OnLoadTexture");
		}

		private void OnClickBanner(GameObject go)
		{
			Dbg.LogWarning("■m_bunner_texture activeInHierarchy == " + this.m_bunner_texture.gameObject.activeInHierarchy);
			// Ignores clicks while the banner is hidden, for example after a load that gave null.
			if (!this.m_bunner_texture.gameObject.activeInHierarchy)
			{
				return;
			}
			Dbg.Log("OnClickBanner" + go.name);
			this.clickBannerButtonEvent();
		}

		private void OnCancelButton(GameObject go)
		{
			if (this.is_busy)
			{
				return;
			}
			if (!this.isOpened)
			{
				return;
			}
			this.is_busy = true;
			Dbg.Log("cancel button");
			PopupMgr instance = ServiceLocator<PopupMgr>.Instance;
			// Close runs only in PopupMgr's callback after the exec send, and is_busy is cleared
			// there as well.
			instance.PopupExecSend(delegate
			{
				this.is_busy = false;
				this.Close();
			});
		}

		private void noticePopupMgr()
		{
			if (this.m_is_notice_popupmgr)
			{
				return;
			}
			ServiceLocator<PopupMgr>.Instance.OnClose();
			this.m_is_notice_popupmgr = true;
		}

		protected override void DoDestroy()
		{
			// Removes the coin handler added in DoInitialize, so GameMgr stops calling into a
			// destroyed window.
			TSingleton<GameMgr>.Instance.onUserInfoCoinReceiveCallback -= new Action<UserInfo>(this.updateUserInfoCoinReceived);
			this.clickBannerButtonEvent = null;
			this.noticePopupMgr();
			base.DoDestroy();
		}

		protected override void OnClosed()
		{
			base.OnClosed();
			this.noticePopupMgr();
		}

		protected override void DoNotifyBack()
		{
			this.OnCancelButton(null);
		}
	}
}

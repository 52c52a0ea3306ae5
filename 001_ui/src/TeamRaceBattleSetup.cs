/*
 * Room setup window for team race matching, with a password on/off checkbox and a fixed-length
 * numeric password. RoomData stores both in PlayerPrefs, and GameMgr holds the shared copy. The
 * window edits its own clone and writes it back only when matching is clicked. m_open_init decides
 * whether the next open reloads the shared copy, so closing or backing out throws away unsaved
 * edits.
 */
using System;
using System.Text.RegularExpressions;
using ui.cmn;
using ui.common;
using UnityEngine;

public class TeamRaceBattleSetup : CmnWindowBase
{
	public class RoomData
	{
		public int is_password;

		public string password;

		private static readonly string IS_PASSWORD = "PvPRoomData_is_password";

		private static readonly string PASSWORD = "PvPRoomData_password";

		public void Load()
		{
			is_password = PlayerPrefs.GetInt(IS_PASSWORD, 0);
			password = PlayerPrefs.GetString(PASSWORD, string.Empty);
			// Non-digits are stripped and a result of the wrong length is dropped; if the required
			// length were 4, a stored "12a34" would load as "1234" and "123" would load as empty.
			if (0 < password.Length)
			{
				Regex regex = new Regex("[^0-9]");
				password = regex.Replace(password, string.Empty);
				if (password.Length != Const.TEAMBATTLE_ROOM_PASSWORD_LEN)
				{
					password = string.Empty;
				}
			}
		}

		public void Save()
		{
			PlayerPrefs.SetInt(IS_PASSWORD, is_password);
			PlayerPrefs.SetString(PASSWORD, password);
		}

		public RoomData Clone()
		{
			return new RoomData
			{
				is_password = is_password,
				password = password
			};
		}
	}

	[SerializeField]
	private UISprite m_password_checker_sprite;

	[SerializeField]
	protected InputLabel m_password_input;

	[SerializeField]
	private UILabel m_description_label;

	private bool m_open_init = true;

	private RoomData m_room_data = new RoomData();

	protected override bool DoInitialize()
	{
		m_password_input.maxChars = Const.TEAMBATTLE_ROOM_PASSWORD_LEN;
		m_password_input.me_submit += new Action<string>(OnSubmitPassword);
		m_description_label.text = StrTable.convTag(StrTable.getString(241, 30, 0));
		// The shared copy is loaded from PlayerPrefs only while GameMgr has none.
		if (TSingleton<GameMgr>.getInstance().TeamRaceRmData == null)
		{
			TSingleton<GameMgr>.getInstance().TeamRaceRmData = new RoomData();
			TSingleton<GameMgr>.getInstance().TeamRaceRmData.Load();
		}
		m_open_init = true;
		SetupLastInput();
		return base.DoInitialize();
	}

	protected override void DoOpen()
	{
		SetupLastInput();
	}

	protected override void DoNotifyBack()
	{
		m_open_init = true;
	}

	private void SetupLastInput()
	{
		if (m_open_init)
		{
			m_room_data = TSingleton<GameMgr>.getInstance().TeamRaceRmData.Clone();
			RoomData roomData = m_room_data;
			int is_password;
			// Inverted here because SwitchPassword(true) inverts it again: a saved 1 goes to 0 and
			// back to 1, and any other nonzero value also ends as 1, while the pass through
			// SwitchPassword refreshes the checkbox sprite and the input's visibility.
			if (m_room_data.is_password != 0)
			{
				is_password = 0;
			}
			else
			{
				is_password = 1;
			}
			roomData.is_password = is_password;
			m_password_input.Text = m_room_data.password;
			SwitchPassword(true);
			m_open_init = false;
		}
	}

	private void SetSpriteName(UISprite sprite, bool is_check)
	{
		string sprite_name = sprite.spriteName;
		// Replaces the last two characters of the name with 00 or 01, so a sprite named check_00
		// becomes check_01 when checked; the name needs at least two characters.
		sprite.spriteName = string.Format("{0}{1:D2}", sprite_name.Substring(0, sprite_name.Length - 2), (!is_check) ? 0 : 1);
	}

	private void SaveRoomSettings()
	{
		// A password shorter than required (rejected on submit) keeps the checked one.
		if (m_password_input.Text.Length >= m_password_input.maxChars)
		{
			m_room_data.password = m_password_input.Text;
		}
		m_room_data.Save();
		// Stores a clone so that GameMgr's copy and the window's working copy don't share an
		// instance.
		TSingleton<GameMgr>.getInstance().TeamRaceRmData = m_room_data.Clone();
	}

	private void OnClickPassword()
	{
		SwitchPassword(false);
	}

	private void SwitchPassword(bool is_update)
	{
		RoomData roomData = m_room_data;
		int is_password;
		if (m_room_data.is_password != 0)
		{
			is_password = 0;
		}
		else
		{
			is_password = 1;
		}
		roomData.is_password = is_password;
		bool has_password = m_room_data.is_password == 1;
		SetSpriteName(m_password_checker_sprite, has_password);
		m_password_input.SetActive(has_password);
		// is_update blocks the automatic input start, which otherwise runs when the user turns the
		// password on while it is incomplete.
		if (has_password && m_password_input.Text.Length != m_password_input.maxChars && !is_update)
		{
			m_password_input.InputStart();
		}
	}

	private void OnSubmitPassword(string text)
	{
		// A short password is rejected with an error that gives the required length, and input
		// restarts when that dialog closes; an accepted password stays only in the working copy
		// until SaveRoomSettings.
		if (text.Length < m_password_input.maxChars)
		{
			TSingleton<DialogMgr>.getInstance().openErrorDialog(string.Format(StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 20), m_password_input.maxChars), delegate(GameObject obj)
			{
				TSingleton<DialogMgr>.getInstance().onErrorDialogClose(obj);
				m_password_input.InputStart();
			}, null);
		}
		else
		{
			m_room_data.password = text;
		}
	}

	private void OnClickMatching()
	{
		SaveRoomSettings();
		Close();
		m_open_init = true;
		if (TPvPStSingleton<TeamRaceEntry>.Instance != null)
		{
			TPvPStSingleton<TeamRaceEntry>.Instance.notifyMatchingClick();
		}
	}

	private void OnClickClose()
	{
		Close();
		m_open_init = true;
	}
}

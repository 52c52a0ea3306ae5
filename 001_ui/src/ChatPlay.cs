/*
 * Shows one chat stamp at a time under a linked transform and plays its sounds. play first removes
 * any earlier chat object and its sounds, then drops pending load callbacks for this owner. It
 * then loads either the picture prefab, when pict_id is nonzero, or the message prefab; the loaded
 * object becomes m_chat, and its callbacks start the sounds and remove it. Sounds are kept in
 * m_sound_list so that clearSound and OnDestroy can release them. setArthur supplies the type and
 * costume that the Arthur voice uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatPlay : INSMonoBehaviour
{
	[SerializeField]
	protected Transform	m_link_chat;
	[SerializeField]
	protected Transform m_link_pict_chat;

	protected List<SoundData2D>	m_sound_list = new List<SoundData2D>();
	protected GameObject m_chat;
	protected ARTHUR_TYPE m_arthur_type;
	protected int m_costume_id;
	private bool	m_is_mute;

	protected override void OnDestroy()
	{
		destroyChat();
		clearSound();
		base.OnDestroy();
	}

	public void setMute(bool a) { m_is_mute = a; }
	public virtual void setArthur(ARTHUR_TYPE aType, int aCostumeId)
	{
		m_arthur_type = aType;
		m_costume_id = aCostumeId;
	}

	public void play(StampCsvData aStampCsvData)
	{
		StampCsvData csv_data = aStampCsvData;
		if(csv_data == null)
		{
			return;
		}
		destroyChat();
		clearSound();
		// Without this, a load started by an earlier play call could still finish after this newer
		// one.
		ServiceLocator<FileLoader>.I.removeCallback(this);
		if(csv_data.pict_id != 0)
		{
			UIMgr.create2DAsync("Chat_pict_001", m_link_pict_chat, (obj) => {
				if(obj == null) return;
				// A chat that already exists means another load finished first, so this late
				// object is discarded and only one chat is shown.
				if(m_chat != null) {
					Destroy(obj);
					return;
				}
				ChatPict_001 chat = obj.GetComponent<ChatPict_001>();
				if(chat == null) {
					Destroy(obj);
					return;
				}
				m_chat = obj;
				chat.initialize();
				// The picture variant starts its sounds through the first callback rather than at
				// once, and removes itself through the second.
				var is_success = chat.play(csv_data, 
					()=> playSound(csv_data),
					()=> destroyChat()
				);
				if(is_success == false)
					destroyChat();
			}, this);
		}
		else
		{
			UIMgr.create2DAsync("Chat_msg_001", m_link_chat, (obj) => {
				if(obj == null) return;
				if(m_chat != null) {
					Destroy(obj);
					return;
				}
				ChatMsg_001 chat = obj.GetComponent<ChatMsg_001>();
				if(chat == null) {
					Destroy(obj);
					return;
				}
				m_chat = obj;
				var is_success = chat.play(csv_data, ()=> destroyChat());
				if(is_success)
					playSound(csv_data);
				else
					destroyChat();
			}, this);
		}
	}


	public void play(int aChatIdx)
	{
		play(TSingleton<StampContainer>.I.getStampData(aChatIdx));
	}

	protected void destroyChat()
	{
		if(m_chat != null)
		{
			Object.Destroy(m_chat);
			m_chat = null;
		}
	}
	protected void playSound(StampCsvData aStampCsvData)
	{
		if(m_is_mute) return;
		// A stored "Stamp" preference of 1 silences stamp sounds even when the mute flag is off.
		if(PlayerPrefs.GetInt("Stamp", 0) == 1) return;

		if(0 < aStampCsvData.se_id)
		{
			SoundData2D snd = Sound.onShotSE(aStampCsvData.se_id, 1.0f, 0f);
			if(snd != null) m_sound_list.Add(snd);
		}
		if(0 < aStampCsvData.voice_id)
		{
			SoundData2D snd = Sound.onShotVoice(aStampCsvData.voice_id, 1.0f);
			if(snd != null) m_sound_list.Add(snd);
		}

		// The Arthur voice id is a string, and an empty one skips that voice.
		if(0 < aStampCsvData.arthur_voice_id.Length)
		{
			var snd = Sound.onShotArthurVoice(aStampCsvData.arthur_voice_id, m_arthur_type, m_costume_id, 1.0f);
			if(snd != null) m_sound_list.Add(snd);
		}
	}

	protected void clearSound()
	{
		// Each sound is released before it is removed from the list.
		while(0 < m_sound_list.Count)
		{
			m_sound_list[0].release();
			m_sound_list.RemoveAt(0);
		}
	}
}

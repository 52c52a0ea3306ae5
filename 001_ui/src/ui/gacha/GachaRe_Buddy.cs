/*
 * Singleton that shows a buddy's icon with enter and exit clips and plays the buddy's greeting
 * voice on request. set decides whether a gacha result should show the buddy, loads the icon
 * asynchronously and stores the buddy data that playVoice reads. clear resets the image, the
 * animation state, the data and the voice. The clip handling works the same way as in
 * GachaRe_Black.
 */
using UnityEngine;
using battle;
using gacha;

namespace ui.gacha
{
	public class GachaRe_Buddy : TMonoBehaviourSingleton<GachaRe_Buddy>
	{
		[SerializeField]private UITexture	m_img;

		//アニメーションコントロール
		private Animation		m_anim;
		private AnimationState	m_anim_state;

		private BuddyCsvData	m_buddy_csvdata;

		//セリフ
		private SoundData2D		m_voice		= null;

		protected override void Awake() {
			base.Awake();
			m_anim = GetComponent<Animation>();
		}

		//リセット
		public void clear()
		{
			m_img.mainTexture = null;
			m_anim_state = null;
			m_buddy_csvdata = null;
			m_img.gameObject.SetActive( false );
			stopVoice();
		}

		//表示フラグ設定
		public void setVisible( bool a_bool )
		{
			gameObject.SetActive( a_bool );
		}

		//セットアップ
		public void set(BuddyCsvData id)
		{
			// Because clear runs first, a null buddy leaves the image hidden and no voice to play.
			clear();

			if( id == null ) { return; }
			m_img.gameObject.SetActive( true );
			m_buddy_csvdata = id;

			//アイコン画像をロードする。
			TextureMgr.loadBuddyIconAsync(
				m_buddy_csvdata,
				10,
				( a_tex ) =>
				{
					m_img.mainTexture = a_tex;
				}, this
			);
		}

		public void set( GachaResult.ResultData data ) {

			// A single play always shows the buddy, while a multi play shows it only when the
			// result is new. Nothing is set unless the result is a buddy; in that case, everything
			// is cleared.
			bool	isDisp	= false;
			//単発
			if(GachaDefs.isGachaPlaySingle()){
				isDisp	= true;
			}
			//複数で、はじめて手に入れたらあいさつを表示する。
			if( GachaDefs.isGachaPlayMulti() && data.is_new ){
				isDisp	= true;
			}

			//バディでるなら設定
			if( data.isBuddy() && isDisp ){
				
				set( data.buddy_csv );
			}else{

				clear();
			}
		}

		//アニメーション再生
		static private readonly string	ANIM_IN_NAME	= "GachaRe_Chr_In_00";
		static private readonly string	ANIM_OUT_NAME	= "GachaRe_Chr_Out_00";
		public void inout( bool a_in, bool a_end = false )
		{
			if( !gameObject.activeSelf )
			{
				setVisible( true );
			}
			string	anim_name	= a_in ? ANIM_IN_NAME : ANIM_OUT_NAME;
			m_anim.Stop();
			m_anim.Play( anim_name );
			m_anim_state	= m_anim[ anim_name ];

			if( a_end )
			{
				m_anim_state.time	= m_anim_state.length;
			}
		}

		//現在のアニメーション時間セット
		public void setAnimCurrentTime( float a_time )
		{
			if( m_anim_state == null ) { return; }
			m_anim_state.time	= a_time;
		}

		//セリフ
		public void playVoice()
		{
			// Stops any earlier greeting so a repeated call replaces it. With no buddy set,
			// nothing plays.
			stopVoice();
			if( m_buddy_csvdata != null )
			{
				m_voice = Sound.onShotVoice( m_buddy_csvdata.GetVoiceID(BuddyCsvData.VOICE_TYPE.GREETING), 1.0f );
			}
		}
		public void stopVoice()
		{
			// Releases the voice handle and drops it, so a second call does nothing.
			if( m_voice != null )
			{
				m_voice.release();
			}
			m_voice = null;
		}

		//アニメーション中かどうか
		public bool isAnim()
		{
			return m_anim.isPlaying ? true : false;
		}
	}
}

/*
 * A window with a two-button toggle that switches stamp sound on or off for one ArthurMemberPanel
 * set through owner. Each choice updates the owner's stamp sound state, sends the matching mute
 * state to BattlesvMgr, remembers it in isStampSound and closes. OpenWindow reselects the
 * remembered choice, using toggle 0 for on and 1 for off.
 */
using UnityEngine;
using ui;
using ui.cmn;
using ui.common;

namespace ui.battle
{
	public class MuteSwitchWindow : CmnWindowBase
	{
		[SerializeField]
		private ToggleGroup m_MuteButtonGroup;

		private ArthurMemberPanel m_owner = null;

		public ArthurMemberPanel owner 
		{
			set
			{
				m_owner = value;
			}
		}
		
		private bool isStampSound = true;

		public void setMuteState( bool bstate )
		{
			if ( BattlesvMgr.Instance != null && m_owner != null )
			{
				// Mute is the opposite of sound on, so passing true here sends false.
				BattlesvMgr.Instance.SetMuteState( m_owner.iARTHUR_TYPE , !bstate );
			}
			isStampSound = bstate;
		}

		protected override void DoDestroy()
		{
		}

		override protected bool DoInitialize( )
		{
			InitWait();
			m_MuteButtonGroup.SetToggleState( 0 , ToggleState.Selected , false);
			InitWaitEnd();
			return true;
		}

		protected override void DoClose()
		{
			ScreenEffectMgr.Instance.clearCreateWall();
		}

		public void OpenWindow()
		{
			Open();
			m_MuteButtonGroup.SetToggleState( isStampSound ? 0 : 1 , ToggleState.Selected , false);
		}
		
		private void onClickOff()
		{
			if ( m_owner != null )
			{
				m_owner.setStampSoundState( false, false );
			}
			setMuteState( false );
			Close();
		}

		private void onClickOn()
		{
			if ( m_owner != null )
			{
				m_owner.setStampSoundState( true, false );
			}
			setMuteState( true );
			Close();
		}

		private void onClickClose()
		{
			Close();
		}
	}
}

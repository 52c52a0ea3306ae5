#region SoundData2D
/// <summary>
/// A sound without a position (BGM, SE, voice, jingle) played through its own player. The fade
/// drives the volume while it runs.
/// </summary>
public class SoundData2D : SoundDataBase
{
	public override void release()
	{
		base.release();

		if( player != null ) {
			player.Stop();
			player.Dispose();
			player = null;
		}
	}

	public override void update(float delta)
	{
		if( !isValid() )
			return;

		// An ended sound releases its player straight away, and the fade stops updating.
		if( isEnd() ) {
			release();
			return;
		}

		if( !fade.isEnd() ) {
			fade.update( delta );
			// The fade drives the volume only while it is still running.
			volume = (float)fade.getValue();
		}
	}

	public override bool isValid()
	{
		return	player != null &&
				player.GetStatus() != CriAtomExPlayer.Status.Error &&
				true;
	}

	public override bool isEnd()
	{
		// An invalid player counts as ended, so update releases it.
		return	( !isValid() || player.GetStatus() == CriAtomExPlayer.Status.PlayEnd ) &&
					true;
	}

	/// <summary>
	/// Sounds with an overlay ratio are turned down when another sound starts over them.
	/// </summary>
	public override bool isDegressOverlay()
	{
		return degressVolumeRatioOverlay > 0.0f && !isEnd();
	}

	/// <summary>
	/// The current volume; set on the player at once.
	/// </summary>
	public float volume
	{
		get { return m_volume; }
		set
		{
			m_volume = value;
			if( player != null ) {
				player.SetVolume( value );
				player.UpdateAll();
			}
		}
	}

	public	CriAtomExPlayer	player;
	/// <summary>
	/// Share of the volume taken off (0 to 1) each time another sound starts over this one.
	/// </summary>
	public	float			degressVolumeRatioOverlay;

	private	float			m_volume = 1.0f;
}
#endregion

/*
 * Holds the loading animation and exposes the state of its loop clip so other code can read or
 * adjust its playback.
 */
using UnityEngine;

#region CLASS

/// <summary>
/// ロード中（ワイプ確認用）：ロードアニメ 02
/// </summary>
public class Loading_Load02 : INSMonoBehaviour
{
    [SerializeField]
	Animation		m_loading_anim			= null;
	AnimationState	m_loading_anim_state	= null;

    #region PROPERTY

    	/// <summary>
	/// ループアニメーションの状態
	/// </summary>
	public AnimationState animationState
	{
		get
		{
			return m_loading_anim_state;
		}
	}

	#endregion // PROPERTY

	// Use this for initialization
	protected void Awake ()
	{
		// Looked up in Awake, so animationState is null before then.
		m_loading_anim_state	= m_loading_anim["Loading_Load02_Loop_00"];
	}
}

#endregion // CLASS

using UnityEngine;

public class INSMonoBehaviour : MonoBehaviour
{
	/// <summary>
	/// object 削除イベント.
	/// </summary>
	protected virtual void OnDestroy()
	{
		{	// event listener 更新停止.
			// Drops loader callbacks tied to this object; overrides must call base.OnDestroy to
			// keep this.
			FileLoader _file_loader = ServiceLocator<FileLoader>.instance;
			if( _file_loader != null )
			{
				_file_loader.removeCallback( this );
			}
		}
	}
}

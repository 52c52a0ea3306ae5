/*
 * Pauses 1.5 seconds on wake, keeps the background camera across scene loads, disables logging,
 * then requests the Title scene every frame.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Threading;

public class AppInit : MonoBehaviour
{
	public Camera bgCamera;
	private void Awake(){
		Thread.Sleep( 1500 );
	}

	// Use this for initialization
	void Start ()
	{
		//カメラの破棄を防止する。
		if(bgCamera != null){
			DontDestroyOnLoad(bgCamera);
		}
		// ログ出力を無効にする。
		Debug.logger.logEnabled = false;
	}
	
	void Update(){
		UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
	}
}

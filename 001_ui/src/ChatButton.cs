/*
 * Drives the ChatWindow singleton. Open and Close play the clip whose name is held in the matching
 * field. onSwitch calls close when the window is initialized and open otherwise, and does nothing
 * when no window instance exists.
 */
using UnityEngine;

public class ChatButton : TMonoBehaviourSingleton<ChatButton>
{
	private static readonly string ChatWindowShowParameterName = "Cmn_Std_In02_00";
	private static readonly string ChatWindowHideParameterName = "Cmn_Std_Out02_00";
	
	public void Open(){
		
		TMonoBehaviourSingleton<ChatWindow>.Instance.animation.Play(ChatWindowShowParameterName);
	}
	
	public void Close(){
		
		TMonoBehaviourSingleton<ChatWindow>.Instance.animation.Play(ChatWindowHideParameterName);
	}
	
	void onSwitch(){
		
		if(null != TMonoBehaviourSingleton<ChatWindow>.Instance){
			
			if(TMonoBehaviourSingleton<ChatWindow>.Instance.isInitialized){
				TMonoBehaviourSingleton<ChatWindow>.Instance.close();
			}
			else{
				TMonoBehaviourSingleton<ChatWindow>.Instance.open();
			}
		}
	}
}

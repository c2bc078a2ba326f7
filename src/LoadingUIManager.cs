/*
 * Drives the login loading bar. StartLoading runs MoveBar, which keeps cycling the slider until
 * LoginOk and FentagonOk have both been called. It then switches to the main state, with a minor
 * state chosen from the login data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingUIManager : SingleTon<LoadingUIManager> {

	
	private Slider slider;
	
	private bool isLoginOk;
	private bool isRaedyFentagon;
	private IEnumerator moveBar;

	// Use this for initialization
	void Awake () {
		slider = transform.FindChild( "Panel_Login" ).FindChild( "Slider_Loading" ).GetComponent<Slider>();
	}
	
	internal void StartLoading(){
		slider.value = 0;
		moveBar = MoveBar();
		StartCoroutine(moveBar);	
	}
	internal void StopLoading(){
		slider.value = 0;
		if(moveBar != null) StopCoroutine(moveBar);
	}
	
	private IEnumerator MoveBar(){
		
		yield return null;
		
		// The bar grows by the frame time, so one cycle takes about a second. At 1 it is set back
		// to 0, so the loop exits only through the break.
		while(slider.value < 1){
			slider.value += Time.deltaTime;
			yield return null;
			
			if(slider.value >= 1) {
				slider.value = 0;
			}

			if(isLoginOk && isRaedyFentagon ){
				// SView values 1 to 4 choose lobby, training, friend or record; any other value
				// falls back to the lobby.
				switch(GD.LoginData.SView){
				case 1:
					StateManager.instance.PreSetState(StateManager.MINOR_STATE.LOBBY); 
					break;
				case 2:
					StateManager.instance.PreSetState(StateManager.MINOR_STATE.TRAINNING); 
					break;
				case 3:
					StateManager.instance.PreSetState(StateManager.MINOR_STATE.FRIEND); 
					break;
				case 4:
					StateManager.instance.PreSetState(StateManager.MINOR_STATE.RECORD); 
					break;
				default:
					StateManager.instance.PreSetState(StateManager.MINOR_STATE.LOBBY); 
					break;
				}
				StateManager.instance.SetState(StateManager.MAJOR_STATE.MAIN, true); 
				break;
			}
		}
	}
	
	private bool IsLoadDone() {
		return slider.value >= 1;
	}
	
	internal void LoginOk(){
		isLoginOk = true;
	}
	internal void FentagonOk(){
		isRaedyFentagon = true;
	}
	/// <summary>
	/// Clears both flags without stopping a running bar.
	/// </summary>
	internal void Reset(){
		isLoginOk = false;
		isRaedyFentagon = false;
	}

}

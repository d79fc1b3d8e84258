/*
 * Blinks two sprites and two labels between normalColor and flashColor every half second, with the
 * first tick half a second after ActiveFlashButton is called.
 */
using UnityEngine;

public class FlashButton : MonoBehaviour {
	
	public Color normalColor;
	
	public Color flashColor;
	
	public UISprite uiSprite01;
	
	public UISprite uiSprite02;
	
	public UILabel uiLabel01;
	
	public UILabel uiLabel02;
	
	bool state;
	
	bool isActive;
	
	public void ActiveFlashButton(){
		if(!isActive){
			isActive=true;
			CancelInvoke("Flash");
			InvokeRepeating("Flash",0.5f,0.5f);
		}
	}
	
	void Flash(){
		if(state){
			state = false;
			uiSprite01.color=flashColor;
			uiSprite02.color=flashColor;
			uiLabel01.color=flashColor;
			uiLabel02.color=flashColor;
		}
		else{
			state = true;
			uiSprite01.color=normalColor;
			uiSprite02.color=normalColor;
			uiLabel01.color=normalColor;
			uiLabel02.color=normalColor;
		}
		// Clearing isActive here is the only reset of the guard, so a later ActiveFlashButton call
		// can start blinking again.
		if(!gameObject.activeInHierarchy){
			isActive=false;
			CancelInvoke("Flash");
		}
	}
}

/*
 * Turns pointer click, down and up on this object into UIManager messages that carry key and a
 * one-element array holding "click", "down" or "up". Each event is sent only when its flag is set;
 * by default only clicks are sent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using FENVEVEX;

public class UIButton : MonoBehaviour,IPointerClickHandler,IPointerDownHandler,IPointerUpHandler {
	public string key;
	public bool pointerClick = true;
	public bool pointerDown=false;
	public bool pointerUp=false;
	public void OnPointerClick(PointerEventData eventData){
		if (pointerClick) {
			object[] hash = { "click" };
			UIManager.MessageHashDistribute (key, hash);		
		} 

	}

	public void OnPointerDown(PointerEventData eventData){
			if (pointerDown) {
				object[] hash = { "down" };
				UIManager.MessageHashDistribute (key, hash);		


		}

		}
		public void OnPointerUp(PointerEventData eventData){
						
			if (pointerUp) {
				object[] hash = { "up" };
				UIManager.MessageHashDistribute (key, hash);		

			}}
	
}

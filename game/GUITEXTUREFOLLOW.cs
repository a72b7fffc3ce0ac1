/*
 * Keeps a GUITexture in step with a target. One axis of its pixel inset is scaled to the screen
 * size, and the other axis follows the target's screen position. When vertical is set, x is scaled
 * and y follows; otherwise y is scaled and x follows. With perPixel the follow goes through the
 * inset in pixels, and otherwise through the transform in viewport units. previousValue carries
 * the target's last screen coordinate between FixedUpdate calls to tell which way it moved.
 */
using UnityEngine;

[System.Serializable]
public class GUITEXTUREFOLLOW : MonoBehaviour {

	
	public Transform target;
	float originalValue;
	float previousValue;
	
	public bool perPixel;
	public bool vertical;
	
	

	public void Start(){
		// originalValue is the authored inset on the axis that is only scaled and not followed: x
		// when vertical, y otherwise.
		if(vertical) originalValue = GetComponent<GUITexture>().pixelInset.x;
		else originalValue = GetComponent<GUITexture>().pixelInset.y;
		
		// Without perPixel, the followed axis is driven by the transform, so its inset is zeroed
		// to stop the two offsets adding up.
		if(perPixel) return;
		if(vertical){
			Rect inset = GetComponent<GUITexture>().pixelInset;
			inset.y = 0;
			GetComponent<GUITexture>().pixelInset = inset;
		}else{
			Rect inset = GetComponent<GUITexture>().pixelInset;
			inset.x = 0;
			GetComponent<GUITexture>().pixelInset = inset;
		}
	}

	public void FixedUpdate () {
		// Reference resolution is 1024 by 576: at 1920 wide, pixelHolder is 1.875, so an original
		// x of 100 becomes 187.5.
		float pixelHolder = 1/1024f * Screen.width;
		float pixelHolderY = 1/576f * Screen.height;
		
		//Ajuste do tamanho de tela
		if(vertical){
			float holder = originalValue * pixelHolder;
			Rect inset = GetComponent<GUITexture>().pixelInset;
			inset.x = holder;
			GetComponent<GUITexture>().pixelInset = inset;
		}else{
			float holder = originalValue * pixelHolderY;
			Rect inset = GetComponent<GUITexture>().pixelInset;
			inset.y = holder;
			GetComponent<GUITexture>().pixelInset = inset;
		}
		
		if(perPixel){
			float fudge = .53f;
			if(vertical){
				// fudge sets how much of the texture's height sits below the target's screen y:
				// .55 if the target rose since the last step, .53 otherwise. Example: target y
				// 300, height 40 and fudge .53 give Round(300 - 21.2) = 279.
				if(previousValue < Camera.main.WorldToScreenPoint(target.position).y) fudge = .55f;
				float holder = Mathf.Round(Camera.main.WorldToScreenPoint(target.position).y - GetComponent<GUITexture>().pixelInset.height * fudge);
				Rect inset = GetComponent<GUITexture>().pixelInset;
				inset.y = holder;
				GetComponent<GUITexture>().pixelInset = inset;
			}else{
				fudge = .49f;
				if(previousValue < Camera.main.WorldToScreenPoint(target.position).x) fudge = .47f; //Correção do texto
				float holder = Mathf.Round(Camera.main.WorldToScreenPoint(target.position).x - GetComponent<GUITexture>().pixelInset.width * fudge);
				
				Rect inset = GetComponent<GUITexture>().pixelInset;
				inset.x = holder;
				GetComponent<GUITexture>().pixelInset = inset;
			}
		}else{
			if(vertical){
				Vector3 pos = transform.position;
				// Viewport coordinates run 0..1, the space a GUITexture's transform position uses,
				// so the fixed offset is a fraction of the screen.
				pos.y = Camera.main.WorldToViewportPoint(target.position).y - .131f;
				transform.position = pos;
			}else{
				Vector3 pos = transform.position;
				pos.x = Camera.main.WorldToViewportPoint(target.position).x - .087f;
				transform.position = pos;
			}
		}
		
		
		// Stored after positioning, for the direction test in the next FixedUpdate.
		if(vertical) previousValue = Camera.main.WorldToScreenPoint(target.position).y;
		else previousValue = Camera.main.WorldToScreenPoint(target.position).x;
		
	}
	
}

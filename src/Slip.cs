/*
 * Reads only the first drag after each press; a drag with delta.y above 0.5 sets isRight, which
 * makes Update hide PushGround and slide the buttons.
 */
using UnityEngine;

public class Slip : MonoBehaviour {
	public GameObject MenuMain;
	public GameObject PushGround;
	public GameObject ButtonScan;
	public GameObject BttonCameria;

	private bool isTouch;
	private bool isRight, isLeft;
	private bool isOnDrag;

	void OnDrag(Vector2 delta){
		// Example: delta.y 0.8 sets isRight; 0.3 sets no flag but still sets isTouch, so later
		// drags are ignored until OnPress.
		if(!isTouch){
			if(delta.y > 0.5){
				isRight = true;
				isOnDrag = true;
			}else if (delta.y < -0.5){
				isLeft = true;
				isOnDrag = true;
			}
			isTouch = true;
		}
	}
	
	/// <summary>
	/// Clears the flags so the next drag is read again.
	/// </summary>
	void OnPress(){
		isTouch = false;
		isLeft = false;
		isRight = false;
	}
	
	// Update is called once per frame
	void Update () {
		// While isRight holds, the same moves are started again every frame.
		if(isRight){
			PushGround.SetActive(false);
			iTween.MoveTo(BttonCameria, new Vector3(0.2718529f, -0.9327778f, 0f), 0.3f);
			iTween.MoveTo(MenuMain, new Vector3(0.02417751f, -0.6731667f, 0f), 0.3f);
			iTween.MoveTo(ButtonScan, new Vector3(0.02417751f, -0.3519444f, 0f), 0.3f);
		}
	}

	void Push(){
	}
}

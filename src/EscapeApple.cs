/*
 * Quits the application for as long as Escape is held.
 */
using UnityEngine;

public class EscapeApple : MonoBehaviour {

	void Start () {
	
	}
	

	void Update () {
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}
}

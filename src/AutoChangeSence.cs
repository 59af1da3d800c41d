/*
 * After _ChangeSenceTime seconds from Start, loads the scene at build index 1.
 */
using UnityEngine;

public class AutoChangeSence : MonoBehaviour {
	public float _ChangeSenceTime;
	// Use this for initialization
	void Start () {
		Invoke("ChangeSence", _ChangeSenceTime);
	}

	void ChangeSence(){
		Application.LoadLevel(1);
	}
}

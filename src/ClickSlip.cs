/*
 * Hides PushGround and slides the camera, main menu and scan buttons to fixed positions when this
 * object receives a click.
 */
using UnityEngine;

public class ClickSlip : MonoBehaviour {

	public GameObject MenuMain;
	public GameObject PushGround;
	public GameObject ButtonScan;
	public GameObject BttonCameria;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Each move lasts 0.3 seconds and targets the same coordinates that Slip's Update uses.
	/// </summary>
	void OnClick(){
		PushGround.SetActive(false);
		iTween.MoveTo(BttonCameria, new Vector3(0.2718529f, -0.9327778f, 0f), 0.3f);
		iTween.MoveTo(MenuMain, new Vector3(0.02417751f, -0.6731667f, 0f), 0.3f);
		iTween.MoveTo(ButtonScan, new Vector3(0.02417751f, -0.3519444f, 0f), 0.3f);
	}
}

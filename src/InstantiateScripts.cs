using System;
using UnityEngine;
public class InstantiateScripts : MonoBehaviour
{
	public GameObject MainModel;
	public void InstantiateGameObject()
	{
		// Copy becomes a sibling with this object's pose and local scale.
		GameObject gameObject = UnityEngine.Object.Instantiate(this.MainModel, base.transform.position, base.transform.rotation) as GameObject;
		gameObject.transform.parent = base.transform.parent;
		gameObject.transform.localScale = base.transform.localScale;
	}
}

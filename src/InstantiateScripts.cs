/*
 * Clones MainModel at this object's position and rotation, as a sibling under the same parent with
 * matching local scale.
 */
using UnityEngine;
public class InstantiateScripts : MonoBehaviour
{
	public GameObject MainModel;
	public void InstantiateGameObject()
	{
		GameObject copy = Instantiate(this.MainModel, transform.position, transform.rotation) as GameObject;
		copy.transform.parent = transform.parent;
		copy.transform.localScale = transform.localScale;
	}
}

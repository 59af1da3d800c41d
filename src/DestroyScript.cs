using UnityEngine;

public class DestroyScript : MonoBehaviour {

	public void DestroyGameObject(){
		Destroy(gameObject);
	}
}

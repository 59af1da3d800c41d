using UnityEngine;
public class VideoController : MonoBehaviour
{
	public InstantiateScripts Instantiate;
	public GameObject Video;
	private void Start()
	{
		// Spawn the model copy before switching on the scene light.
		this.Instantiate.InstantiateGameObject();
		this.Video = GameObject.Find("Directional light");
		this.Video.SetActive(true);
	}
	private void Update()
	{
	}
}

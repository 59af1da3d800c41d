using UnityEngine;
public class VideoController : MonoBehaviour
{
	public InstantiateScripts Instantiate;
	public GameObject Video;
	private void Start()
	{
		// Spawn the model copy before switching on the scene light. Find sees only active objects, so
		// an inactive light comes from the scene's Video field.
		this.Instantiate.InstantiateGameObject();
		if (this.Video == null)
		{
			this.Video = GameObject.Find("Directional light");
		}
		this.Video.SetActive(true);
	}
	private void Update()
	{
	}
}

using UnityEngine;

/// <summary>
/// Sits on a child of the image target and holds the content shown on it.
/// </summary>
public class InitScripts : MonoBehaviour {
	public static bool firstTime;
	public GameObject VideoPrefab;
	private GameObject video;

	/// <summary>
	/// Replaces any earlier video; the copy is named "Video" so the handler can find it.
	/// </summary>
	public void initVideo(string path){
		destoryVideo();
		video = Instantiate(VideoPrefab, transform.position, transform.rotation) as GameObject;
		video.name = "Video";
		video.transform.parent = transform;
		video.GetComponent<VideoPlaybackBehaviour>().m_path = path;
	}

	public void destoryVideo(){
		if(video != null){
			Destroy(video);
			video = null;
		}
	}

	/// <summary>
	/// The copy carries a DestroyScript so that the handler can clear it.
	/// </summary>
	public void initModel(Object asset){
		GameObject model = Instantiate(asset, transform.position, transform.rotation) as GameObject;
		model.transform.parent = transform;
		model.AddComponent<DestroyScript>();
	}

	public void passmodelpath(string path){
		AssetBundle bundle = AssetBundle.CreateFromFile(path);
		initModel(bundle.mainAsset);
		bundle.Unload(false);
	}
}

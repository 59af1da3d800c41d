// A plain stand-in for Vuforia and the classes of its VideoPlayback and Books samples, not Vuforia itself:
// only the members that src/ calls. The host plays the tracker and the cloud service.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		NOT_FOUND,
		DETECTED,
		TRACKED,
		EXTENDED_TRACKED
	}

	public string TrackableName;
	Status status = Status.NOT_FOUND;
	readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
	{
		handlers.Add(trackableEventHandler);
	}

	/// <summary>
	/// Called as the tracker would on each update; registered handlers hear of each change.
	/// </summary>
	public void OnTrackerUpdate(Status newStatus)
	{
		Status previousStatus = status;
		status = newStatus;
		if (previousStatus != newStatus)
			foreach (ITrackableEventHandler handler in handlers.ToArray())
				handler.OnTrackableStateChanged(previousStatus, newStatus);
	}
}

public class TrackerManager
{
	public static readonly TrackerManager Instance = new TrackerManager();
	readonly ImageTracker imageTracker = new ImageTracker();

	public T GetTracker<T>() where T : class
	{
		return imageTracker as T;
	}
}

public class ImageTracker
{
	public readonly TargetFinder TargetFinder = new TargetFinder();
}

public class TargetFinder
{
	bool requesting;

	public void StartRecognition()
	{
		requesting = true;
	}

	public void Stop()
	{
		requesting = false;
	}

	public void ClearTrackables(bool destroyGameObjects)
	{
		// Results come straight from the host, so the stand-in keeps no list of found targets.
	}

	public bool IsRequesting()
	{
		return requesting;
	}
}

public class VideoPlaybackBehaviour : MonoBehaviour
{
	public string m_path;
	public VideoPlayerHelper VideoPlayer;

	void Awake()
	{
		VideoPlayer = new VideoPlayerHelper();
	}
}

public class VideoPlayerHelper
{
	public enum MediaType
	{
		ON_TEXTURE,
		FULLSCREEN
	}

	public string loadedFile;
	public bool isPlaying;

	public bool Load(string filename, MediaType requestedType, bool playOnTextureImmediately, float seekPosition)
	{
		if (!File.Exists(filename))
			return false;
		loadedFile = filename;
		isPlaying = playOnTextureImmediately;
		return true;
	}

	public bool Unload()
	{
		loadedFile = null;
		isPlaying = false;
		return true;
	}
}

/// <summary>
/// Moves content flat before the camera, to this object's position, and back.
/// </summary>
public class AnimationsManager : MonoBehaviour
{
	readonly Dictionary<GameObject, Vector3> places = new Dictionary<GameObject, Vector3>();

	public void PlayAnimationTo2D(GameObject obj)
	{
		if (!places.ContainsKey(obj))
			places[obj] = obj.transform.position;
		obj.transform.position = transform.position;
	}

	public void PlayAnimationTo3D(GameObject obj)
	{
		Vector3 place;
		if (places.TryGetValue(obj, out place))
		{
			obj.transform.position = place;
			places.Remove(obj);
		}
	}
}

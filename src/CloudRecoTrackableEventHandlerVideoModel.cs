/*
 * Shows content fetched for a cloud-recognised image target on that target. initDataFromServers
 * hides the target's renderers and starts a coroutine chosen by content type. A video is
 * downloaded once into persistentDataPath, handed to InitScripts, and played after a delay through
 * each child VideoPlaybackBehaviour. A model comes from an asset bundle. While content loads,
 * cloud recognition is stopped and a progress panel is shown. OnTrackableStateChanged records the
 * status in NOW_STATE, which the download coroutines read when they finish to decide between
 * showing the content and showing Dialog and restarting recognition.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Receives tracking events only after Start has registered it with the TrackableBehaviour on the
/// same GameObject.
/// </summary>
public class CloudRecoTrackableEventHandlerVideoModel : MonoBehaviour, ITrackableEventHandler
{
		public AnimationsManager AnimationsManager;
		public GameObject AugmentedGameobject;
		public GUIText text;
		private GameObject ModelGamobject;
		private string LoadPro;
		private string videoURL;
		private string modelURL;
		public GameObject ProgressUI;
		private string tempPath;
		private TrackableBehaviour mTrackableBehaviour;
		public GameObject Dialog;
		/// <summary>
		/// Latest status passed to OnTrackableStateChanged, read by the download coroutines once a
		/// download completes.
		/// </summary>
		private TrackableBehaviour.Status NOW_STATE;
		private bool FalseVisAble;
		private bool MoselLoad;
		/// <summary>
		/// Starts true. stopAllTask also sets it back to true, because a coroutine stopped
		/// mid-download never reaches its own reset.
		/// </summary>
		private bool primiteOneDown = true;
		/// <summary>
		/// Written by LostTrackerControl: false while a download runs, true once it completes.
		/// </summary>
		private bool stopTrackerWhenDownLoad = true;
	
		/// <summary>
		/// Returns the same value it was given.
		/// </summary>
		private bool setDialogActive (bool visable)
		{
				if (visable) {
						Dialog.SetActive (true);
						return true; 
				} else {
						Dialog.SetActive (false);
						return false;
				}
		}
	
		void Update ()
		{
	
		}

		void Start ()
		{
				// The trailing slash lets the cache checks build paths as tempPath + id +
				// extension, in the folder where CreateModelFile writes.
				tempPath = Application.persistentDataPath + "/";
				setProgressUIState (false);
				mTrackableBehaviour = GetComponent<TrackableBehaviour> ();
				// Without a TrackableBehaviour the handler is never registered and receives no
				// state changes.
				if (mTrackableBehaviour) {
						mTrackableBehaviour.RegisterTrackableEventHandler (this);
				}
		}
	
		public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus,
		                                    TrackableBehaviour.Status newStatus)
		{
				NOW_STATE = newStatus;
				// Only DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status
				// takes the lost branch. The 3D animation starts before the content is shown, and
				// on loss the teardown runs before the 2D animation.
				if (newStatus == TrackableBehaviour.Status.DETECTED ||
						newStatus == TrackableBehaviour.Status.TRACKED ||
						newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
					
						AnimationsManager.PlayAnimationTo3D (AugmentedGameobject);
						OnTrackingFound ();
				} else {
						OnTrackingLost ();
						AnimationsManager.PlayAnimationTo2D (AugmentedGameobject);
				}
		}
	
	
		private void OnTrackingFound ()
		{
				SetVisAble (true);
				// Recognition is stopped while a target is tracked, so the finder does not report
				// another target.
				enableTrackerFinder (false);
		
				Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found");	
		}
	
	
		private void OnTrackingLost ()
		{
				// FalseVisAble is set only once a video or model has been shown, so only then does
				// loss tear down content, stop downloads and restart recognition.
				if (FalseVisAble) {
						FalseVisAble = false;
						ReSetTracker ();
						stopAllTask ();
						setProgressUIState (false);
				}
				// Set on every loss, whether or not any content had been shown.
				InitScripts.firstTime = true;
		}
	
		/// <summary>
		/// Removes model children through DestroyScript and the video through InitScripts, then
		/// restarts cloud recognition.
		/// </summary>
		public void ReSetTracker ()
		{
				destoryARModel ();
				destoryARVideo ();
				enableTrackerFinder (true);
		}

		private void LostTrackerControl (bool yes)
		{
				if (yes) {
						stopTrackerWhenDownLoad = true;
				} else {
						stopTrackerWhenDownLoad = false;
				}
		}

		private void enableTrackerFinder (bool visable)
		{
				ImageTracker imageTracker = TrackerManager.Instance.GetTracker<ImageTracker> ();
				if (visable) {
						if (null != imageTracker) {
								// Clears the finder's results before recognition starts again.
								imageTracker.TargetFinder.ClearTrackables (false);
				
								imageTracker.TargetFinder.StartRecognition ();
						}
				} else {
						if (null != imageTracker) {
								imageTracker.TargetFinder.Stop ();
						}
				}
		}

		private void SetVisAble (bool visable)
		{
				// Passing true includes inactive children, so content created hidden is also
				// switched.
				Renderer[] renderers = GetComponentsInChildren<Renderer> (true);
				Collider[] colliders = GetComponentsInChildren<Collider> (true);
				foreach (Renderer component in renderers) {
						component.enabled = visable;
				}
		
				foreach (Collider component in colliders) {
						component.enabled = visable;
				}
		}
	
		public void stopAllTask ()
		{
				StopAllCoroutines ();
				primiteOneDown = true;
		}
	
		/// <summary>
		/// Uses the cached file tempPath + id + ".m4v" if present, otherwise downloads it. For
		/// example, id "abc" is cached as tempPath + "abc.m4v".
		/// </summary>
		IEnumerator initVideo (string URL, string id)
		{
				if (File.Exists (tempPath + id + ".m4v")) {
						InitScripts init = GetComponentInChildren<InitScripts> ();
						init.initVideo (tempPath + id + ".m4v");
						videoURL = tempPath + id + ".m4v";
						setProgressUIState (false);
						SetVideoToAgmenObjec ();
						// The 0.8 s delay lets InitScripts set up the video and
						// SetVideoToAgmenObjec find the video object before playInvoke loads the
						// player.
						Invoke ("playInvoke", 0.8f);
						FalseVisAble = true;
				} else {
						WWW video = null;
						// Only one download runs at a time. The flag is cleared here and set again
						// once the download finishes or is stopped; a request meanwhile is dropped.
						if (primiteOneDown) {
								video = new WWW (URL);
								primiteOneDown = false;
								enableTrackerFinder (false);
								LostTrackerControl (false);
								
						}
						if (null == video) {
								yield break;
						}
						while (!video.isDone) {
								
				
								// Example: progress 0.437 becomes 43 and then "43%".
								// setUILabelText only makes the progress panel visible.
								LoadPro = ((int)(video.progress * 100)) % 100 + "%";
								Debug.Log (LoadPro);
								setUILabelText (LoadPro);
				
								yield return new WaitForSeconds (0.1f);
						}
			
						if (video.isDone) {
								LostTrackerControl (true);
								primiteOneDown = true;
				
								setProgressUIState (false);
				
								byte[] tempModelBytes = video.bytes;
								// A failed download caches nothing, so a later request downloads again.
								if (null == video.error) {
										CreateModelFile (Application.persistentDataPath, id + ".m4v", tempModelBytes, tempModelBytes.Length);
								}
								// If the target is still in view, the video plays from the saved
								// file. If the save failed, nothing is shown but Dialog is still
								// hidden. If the target was lost during the download, Dialog is
								// shown and recognition restarts.
								if (NOW_STATE == TrackableBehaviour.Status.DETECTED ||
										NOW_STATE == TrackableBehaviour.Status.TRACKED ||
										NOW_STATE == TrackableBehaviour.Status.EXTENDED_TRACKED) {
										if (File.Exists (tempPath + id + ".m4v")) {
												InitScripts init = GetComponentInChildren<InitScripts> ();
												init.initVideo (tempPath + id + ".m4v");
												videoURL = tempPath + id + ".m4v";
												setProgressUIState (false);
												Invoke ("playInvoke", 0.8f);
												SetVideoToAgmenObjec ();
												FalseVisAble = true;
										}
										setDialogActive (false);
								} else {
										setDialogActive (true);
										enableTrackerFinder (true);
								}
								
						}
				}
		}
		/// <summary>
		/// Performs the same steps as initVideo, sharing its .m4v cache and its one-download guard.
		/// </summary>
		IEnumerator initVideoModel (string URL, string id)
		{
				if (File.Exists (tempPath + id + ".m4v")) {
						InitScripts init = GetComponentInChildren<InitScripts> ();
						init.initVideo (tempPath + id + ".m4v");
						videoURL = tempPath + id + ".m4v";
						setProgressUIState (false);
						SetVideoToAgmenObjec ();
						Invoke ("playInvoke", 0.8f);
						FalseVisAble = true;
				} else {
						WWW vdieoModel = null;
						if (primiteOneDown) {
								vdieoModel = new WWW (URL);
								primiteOneDown = false;
				
								enableTrackerFinder (false);
								LostTrackerControl (false);
				
						}
						if (null == vdieoModel) {
								yield break;
						}
						while (!vdieoModel.isDone) {
								LoadPro = ((int)(vdieoModel.progress * 100)) % 100 + "%";
								Debug.Log (LoadPro);
								setUILabelText (LoadPro);
				
								yield return new WaitForSeconds (0.1f);
						}
			
						if (vdieoModel.isDone) {
								LostTrackerControl (true);
								primiteOneDown = true;
				
				
								setProgressUIState (false);
				
								byte[] tempModelBytes = vdieoModel.bytes;
								if (null == vdieoModel.error) {
										CreateModelFile (Application.persistentDataPath, id + ".m4v", tempModelBytes, tempModelBytes.Length);
								}
						
								if (NOW_STATE == TrackableBehaviour.Status.DETECTED ||
										NOW_STATE == TrackableBehaviour.Status.TRACKED ||
										NOW_STATE == TrackableBehaviour.Status.EXTENDED_TRACKED) {
										if (File.Exists (tempPath + id + ".m4v")) {
												InitScripts init = GetComponentInChildren<InitScripts> ();
												init.initVideo (tempPath + id + ".m4v");
												videoURL = tempPath + id + ".m4v";
												setProgressUIState (false);
												Invoke ("playInvoke", 0.8f);
												SetVideoToAgmenObjec ();
												FalseVisAble = true;
										}
										setDialogActive (false);
								} else {
										setDialogActive (true);
										enableTrackerFinder (true);
								}
						
								
						}
				}
		}
	
		/// <summary>
		/// Relies on Unity's own cache keyed by URL and version 1 rather than the file cache. It
		/// ignores primiteOneDown and NOW_STATE and does not restart recognition afterwards.
		/// </summary>
		IEnumerator initModel (string URL, string id)
		{
				WWW boundle = WWW.LoadFromCacheOrDownload (URL, 1);
				enableTrackerFinder (false);
				
				while (!boundle.isDone) {
						LoadPro = ((int)(boundle.progress * 100)) % 100 + "%";
						Debug.Log (LoadPro);
						setUILabelText (LoadPro);
		
						// Polls every 0.01 s, ten times as often as the other download loops.
						yield return new WaitForSeconds (0.01f);
				}
		
				if (boundle.isDone) {
						setProgressUIState (false);
						// Displays the path string, although this path writes no file.
						text.text = tempPath + id + ".unity3d";
						InitScripts init = GetComponentInChildren<InitScripts> ();
						init.initModel (boundle.assetBundle.mainAsset);
						// Unload(false) frees the bundle but keeps the main asset that was already
						// passed to InitScripts.
						boundle.assetBundle.Unload (false);
						SetVisAble (true);
						FalseVisAble = true;
				}
		}
	
		/// <summary>
		/// File-cached variant for asset bundles. A cached bundle is passed to InitScripts by path,
		/// while a fresh download is loaded from the in-memory WWW result.
		/// </summary>
		IEnumerator m_initModel (string URL, string id)
		{
				if (File.Exists (tempPath + id + ".unity3d")) {
						InitScripts init = GetComponentInChildren<InitScripts> ();
						init.passmodelpath (tempPath + id + ".unity3d");
						SetVisAble (true);
						setProgressUIState (false);
						text.text = tempPath + id + ".unity3d";
						FalseVisAble = true;
				} else {
						WWW boundle = null;
						if (primiteOneDown) {
								boundle = new WWW (URL);
								primiteOneDown = false;
				
								enableTrackerFinder (false);
								LostTrackerControl (false);
				
						}
						if (null == boundle) {
								yield break;
						}
						while (!boundle.isDone) {
								LoadPro = ((int)(boundle.progress * 100)) % 100 + "%";
								Debug.Log (LoadPro);
								setUILabelText (LoadPro);
				
								yield return new WaitForSeconds (0.1f);
						}
						if (boundle.isDone) {
								LostTrackerControl (true);
								primiteOneDown = true;
				
								setProgressUIState (false);
								
								byte[] tempModelBytes = boundle.bytes;
								if (null == boundle.error) {
										CreateModelFile (Application.persistentDataPath, id + ".unity3d", tempModelBytes, tempModelBytes.Length);
								}
						
								if (NOW_STATE == TrackableBehaviour.Status.DETECTED ||
										NOW_STATE == TrackableBehaviour.Status.TRACKED ||
										NOW_STATE == TrackableBehaviour.Status.EXTENDED_TRACKED) {
										// The file check only confirms that the save succeeded;
										// the model itself comes from the downloaded bundle, not
										// from the file.
										if (File.Exists (tempPath + id + ".unity3d")) {
												InitScripts init = GetComponentInChildren<InitScripts> ();
												init.initModel (boundle.assetBundle.mainAsset);
												SetVisAble (true);
												setProgressUIState (false);
												FalseVisAble = true;
										}
										setDialogActive (false);
								} else {
										setDialogActive (true);
										enableTrackerFinder (true);
								}
						
								
						}
				}
		}

		/// <summary>
		/// Unloads whatever each player held, then loads videoURL onto the texture, and shows the
		/// renderers at the same time.
		/// </summary>
		private void playInvoke ()
		{
				VideoPlaybackBehaviour[] vpb = GetComponentsInChildren<VideoPlaybackBehaviour> ();
				foreach (VideoPlaybackBehaviour vp in vpb) {
						if (null != vp) {
				
								vp.VideoPlayer.Unload ();
								text.text = videoURL;
								SetVisAble (true);
								vp.VideoPlayer.Load (videoURL,
			                                VideoPlayerHelper.MediaType.ON_TEXTURE, true, 0);
						}
				}
		}

		public void initDataFromServers (ReturnType.TYPE type, string contentsURL, string id)
		{
				SetVisAble (false);
				// Only VIDEO and MODEL start a coroutine; any other type leaves the target hidden
				// with nothing loading. MODEL uses initModel rather than m_initModel.
				switch (type) {
				case ReturnType.TYPE.VIDEO:
						StartCoroutine (initVideo (contentsURL, id));
						break;
				case ReturnType.TYPE.MODEL:
						StartCoroutine (initModel (contentsURL, id));
						Debug.Log (contentsURL);
						break;
			
				}
		}

		private void destoryARModel ()
		{
				// Including inactive children lets content that is still hidden be removed as
				// well.
				DestroyScript[] tempChildDes = GetComponentsInChildren<DestroyScript> (true);
				foreach (DestroyScript ds in tempChildDes) {
						if (null != ds) {
								ds.DestroyGameObject ();
						}
				}
		}

		private void destoryARVideo ()
		{
				InitScripts init = GetComponentInChildren<InitScripts> ();
				init.destoryVideo ();
		}
		public void setProgressUIState (bool visable)
		{
				if (visable) {
						ProgressUI.SetActive (true);
				} else {
						ProgressUI.SetActive (false);
				}
		}
	
		private void setUILabelText (string s)
		{
				setProgressUIState (true);
		}
	
		private void SetVideoToAgmenObjec ()
		{
				// Searches only grandchildren, two levels down. The last one named "Video" wins,
				// and if none is found AugmentedGameobject keeps its earlier value.
				foreach (Transform children in transform) {				
						foreach(Transform children2 in children){
								Debug.Log("111111111:"+children2.name );
								if(children2.name.Equals("Video")){						
										AugmentedGameobject = children2.gameObject;
								}
						}					
				}
		}
	
		/// <summary>
		/// Never overwrites: an existing file is left as it is. Callers pass the whole array
		/// length, so the entire download is written.
		/// </summary>
		private void CreateModelFile (string path, string name, byte[] info, int length)
		{
				Stream sr;
				FileInfo t = new FileInfo (path + "//" + name);
				if (!t.Exists) {
						sr = t.Create ();
				} else {
						return;
				}
				sr.Write (info, 0, length);
				sr.Close ();
				sr.Dispose ();
		}
}

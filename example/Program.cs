// The start: plays the engine's host part. It builds the scenes as their scene files would, runs frames,
// and turns typed lines into the touches, tracking and cloud results that the devices and services deliver.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float Frame = 0.02f;

	public static void Main(string[] args)
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		BuildSplash(args.Length > 0 ? Number(args[0]) : 2f);
		string shown = null;
		while (Application.loadedLevel == 0)
		{
			string state = State();
			if (state != shown)
				Console.WriteLine(shown = state);
			Run();
		}
		BuildMain();
		Console.WriteLine(State());
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			Command(line);
			Console.WriteLine(State());
		}
	}

	/// <summary>
	/// Scene 0: the opening animation on the "Video" quad, then the change to level 1.
	/// </summary>
	public static void BuildSplash(float changeSenceTime)
	{
		Application.LoadLevel(0);
		GameObject video = new GameObject("Video");
		video.AddComponent<MeshRenderer>();
		video.AddComponent<LoadAnimation2>();
		video.AddComponent<AutoChangeSence>()._ChangeSenceTime = changeSenceTime;
	}

	/// <summary>
	/// Scene 1: the menu, the model copy, the light and the cloud-recognised target; runs its first frame.
	/// </summary>
	public static void BuildMain()
	{
		Application.LoadLevel(1);
		new GameObject("Escape").AddComponent<EscapeApple>();

		GameObject menuMain = Place("MenuMain", 0.02417751f, -1.3f);
		GameObject pushGround = Place("PushGround", 0f, -0.5f);
		GameObject buttonScan = Place("ButtonScan", 0.02417751f, -1.6f);
		GameObject bttonCameria = Place("BttonCameria", 0.2718529f, -1.9f);
		Slip slip = Place("SwipeArea", 0f, 0f).AddComponent<Slip>();
		slip.MenuMain = menuMain;
		slip.PushGround = pushGround;
		slip.ButtonScan = buttonScan;
		slip.BttonCameria = bttonCameria;
		ClickSlip clickSlip = Place("MenuButton", 0f, -0.5f).AddComponent<ClickSlip>();
		clickSlip.MenuMain = menuMain;
		clickSlip.PushGround = pushGround;
		clickSlip.ButtonScan = buttonScan;
		clickSlip.BttonCameria = bttonCameria;

		GameObject light = Place("Directional light", 0f, 3f);
		light.SetActive(false);
		GameObject models = Place("Models", 0f, 0f);
		GameObject spawn = Place("ModelSpawn", 0.5f, 0.2f, models);
		spawn.transform.localScale = new Vector3(2f, 2f, 2f);
		InstantiateScripts instantiate = spawn.AddComponent<InstantiateScripts>();
		instantiate.MainModel = Place("MainModel", 0f, 0f, models);
		VideoController controller = spawn.AddComponent<VideoController>();
		controller.Instantiate = instantiate;
		controller.Video = light;

		AnimationsManager animations = Place("ARCamera", 0f, 1f).AddComponent<AnimationsManager>();
		GameObject target = Place("ImageTarget", 0f, 0f);
		target.AddComponent<TrackableBehaviour>().TrackableName = "CloudTarget";
		GameObject content = Place("Content", 0f, 0f, target);
		InitScripts init = content.AddComponent<InitScripts>();
		init.VideoPrefab = new GameObject("Video");
		init.VideoPrefab.SetActive(false);
		init.VideoPrefab.AddComponent<MeshRenderer>();
		init.VideoPrefab.AddComponent<VideoPlaybackBehaviour>();
		CloudRecoTrackableEventHandlerVideoModel handler = target.AddComponent<CloudRecoTrackableEventHandlerVideoModel>();
		handler.AnimationsManager = animations;
		handler.AugmentedGameobject = content;
		handler.text = new GameObject("Label").AddComponent<GUIText>();
		handler.ProgressUI = new GameObject("ProgressUI");
		handler.Dialog = new GameObject("Dialog");
		handler.Dialog.SetActive(false);
		TrackerManager.Instance.GetTracker<ImageTracker>().TargetFinder.StartRecognition();
		Run();
	}

	/// <summary>
	/// One typed line: frames to run, or what a device or service would deliver.
	/// </summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject target = GameObject.Find("ImageTarget");
		switch (words.Length > 0 ? words[0] : "")
		{
		case "wait":
			for (int frames = (int)Math.Round(Number(words[1]) / Frame); frames > 0; frames--)
				Run();
			break;
		case "escape":
			Run(KeyCode.Escape);
			break;
		case "swipe":
			GameObject.Find("SwipeArea").SendMessage("OnPress", true);
			GameObject.Find("SwipeArea").SendMessage("OnDrag", new Vector2(0f, Number(words[1])));
			break;
		case "tap":
			GameObject.Find("MenuButton").SendMessage("OnClick");
			break;
		case "found":
			target.GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
			break;
		case "lost":
			target.GetComponent<TrackableBehaviour>().OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
			break;
		case "video":
		case "model":
			target.GetComponent<CloudRecoTrackableEventHandlerVideoModel>().initDataFromServers(
				words[0] == "video" ? ReturnType.TYPE.VIDEO : ReturnType.TYPE.MODEL, words[1], words[2]);
			break;
		case "scan":
			target.SendMessage("ReSetTracker");
			break;
		}
	}

	public static string State()
	{
		if (Application.loadedLevel == 0)
		{
			GameObject video = GameObject.Find("Video");
			Texture shown = video.GetComponent<MeshRenderer>().material.mainTexture;
			return "level 0 | frame " + (shown ? shown.name : "none") + " | animation " + OnOff(video.GetComponent<LoadAnimation2>().enabled);
		}
		string menu = string.Join(" | ", new[] { "MenuMain", "PushGround", "ButtonScan", "BttonCameria" }
			.Select(name => name + " " + (GameObject.Find(name) is GameObject placed ? placed.transform.position.ToString() : "off")));
		int copies = GameObject.Find("Models").transform.Cast<Transform>().Count(t => t.name == "MainModel(Clone)");
		Transform content = GameObject.Find("Content").transform;
		VideoPlaybackBehaviour player = content.GetComponentInChildren<VideoPlaybackBehaviour>();
		return "level 1 | " + menu + " | model copies " + copies
			+ " | recognition " + OnOff(TrackerManager.Instance.GetTracker<ImageTracker>().TargetFinder.IsRequesting())
			+ " | progress " + OnOff(GameObject.Find("ProgressUI")) + " | dialog " + OnOff(GameObject.Find("Dialog"))
			+ " | target: " + string.Join(" ", content.Cast<Transform>().Select(t => t.name))
			+ " | playing " + (player && player.VideoPlayer.isPlaying ? player.VideoPlayer.loadedFile : "none");
	}

	static GameObject Place(string name, float x, float y, GameObject parent = null)
	{
		GameObject placed = new GameObject(name);
		placed.transform.position = new Vector3(x, y, 0f);
		if (parent != null)
			placed.transform.parent = parent.transform;
		return placed;
	}

	static void Run(params KeyCode[] held)
	{
		Thread.Sleep(TimeSpan.FromSeconds(Frame));
		Time.RunFrame(Frame, held);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static string OnOff(bool on)
	{
		return on ? "on" : "off";
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each on a scene of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SplashTests
{
	[Fact]
	public void LoadsLevelOneAfterChangeTimeAndNotBefore()
	{
		Program.BuildSplash(0.5f);
		Program.Command("wait 0.4");
		Assert.Equal(0, Application.loadedLevel);
		Program.Command("wait 0.2");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void ShowsOpenFramesInOrderThenSwitchesAnimationOff()
	{
		Program.BuildSplash(10f);
		GameObject video = GameObject.Find("Video");
		List<string> shown = new List<string>();
		for (int frame = 0; frame < 30; frame++)
		{
			Program.Command("wait 0.02");
			Texture texture = video.GetComponent<MeshRenderer>().material.mainTexture;
			if (texture && (shown.Count == 0 || shown.Last() != texture.name))
				shown.Add(texture.name);
		}
		Assert.Equal(new[] { "open0", "open1", "open2" }, shown);
		Assert.False(video.GetComponent<LoadAnimation2>().enabled);
	}

	[Fact]
	public void EscapeQuits()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Program.BuildMain();
		Program.Command("wait 0.1");
		Assert.False(quit);
		Program.Command("escape");
		Assert.True(quit);
	}
}

public class MenuTests
{
	public MenuTests()
	{
		Program.BuildMain();
	}

	static void AssertOpen()
	{
		Program.Command("wait 0.4");
		Assert.Null(GameObject.Find("PushGround"));
		Assert.Equal(new Vector3(0.02417751f, -0.6731667f, 0f), GameObject.Find("MenuMain").transform.position);
		Assert.Equal(new Vector3(0.02417751f, -0.3519444f, 0f), GameObject.Find("ButtonScan").transform.position);
		Assert.Equal(new Vector3(0.2718529f, -0.9327778f, 0f), GameObject.Find("BttonCameria").transform.position);
	}

	[Fact]
	public void SwipeUpOpensMenu()
	{
		Program.Command("swipe 1");
		AssertOpen();
	}

	[Fact]
	public void SmallOrDownwardDragMovesNothing()
	{
		string closed = Program.State();
		Program.Command("swipe 0.5");
		Program.Command("wait 0.4");
		Program.Command("swipe -3");
		Program.Command("wait 0.4");
		Assert.Equal(closed, Program.State());
	}

	[Fact]
	public void TapOpensMenu()
	{
		Program.Command("tap");
		AssertOpen();
	}

	[Fact]
	public void StartCopiesModelBesideSpawnerAndSwitchesLightOn()
	{
		Transform spawner = GameObject.Find("ModelSpawn").transform;
		Transform copy = Assert.Single(spawner.parent.Cast<Transform>(), t => t.name == "MainModel(Clone)");
		Assert.Equal(spawner.position, copy.position);
		Assert.Equal(spawner.localScale, copy.localScale);
		Assert.NotNull(GameObject.Find("Directional light"));
	}
}

public class ContentTests
{
	readonly string folder = Directory.CreateTempSubdirectory().FullName;

	public ContentTests()
	{
		Application.persistentDataPath = folder;
		Program.BuildMain();
		Program.Command("found");
	}

	string Url(string name, string text = null)
	{
		string path = Path.Combine(folder, "served", name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		if (text != null)
			File.WriteAllText(path, text);
		return new Uri(path).AbsoluteUri;
	}

	static bool Recognising
	{
		get { return TrackerManager.Instance.GetTracker<ImageTracker>().TargetFinder.IsRequesting(); }
	}

	static string[] UnderTarget
	{
		get { return GameObject.Find("Content").transform.Cast<Transform>().Select(t => t.name).ToArray(); }
	}

	static VideoPlayerHelper Player
	{
		get { return GameObject.Find("Content").transform.GetComponentInChildren<VideoPlaybackBehaviour>().VideoPlayer; }
	}

	static void WaitUntil(Func<bool> done)
	{
		for (int frame = 0; frame < 100 && !done(); frame++)
			Program.Command("wait 0.02");
	}

	[Fact]
	public void DownloadedVideoPlaysOnFoundTargetUntilLost()
	{
		Program.Command("video " + Url("clip", "frames") + " 7");
		WaitUntil(() => UnderTarget.Length > 0);
		Assert.Equal("frames", File.ReadAllText(Path.Combine(folder, "7.m4v")));
		Assert.Null(GameObject.Find("ProgressUI"));
		Program.Command("wait 0.7");
		Assert.False(Player.isPlaying);
		Program.Command("wait 0.12");
		Assert.True(Player.isPlaying);
		Assert.Equal(Path.Combine(folder, "7.m4v"), Player.loadedFile);
		Assert.False(Recognising);
		Program.Command("lost");
		Assert.Empty(UnderTarget);
		Assert.True(Recognising);
	}

	[Fact]
	public void FailedOrStoppedDownloadLeavesTheNextOneToDownload()
	{
		Program.Command("video " + Url("clip") + " 7");
		WaitUntil(() => !GameObject.Find("ProgressUI"));
		Url("clip", "frames");
		Program.Command("model " + Url("cube", "Cube") + " 9");
		WaitUntil(() => UnderTarget.Length > 0);
		Program.Command("video " + Url("clip") + " 7");
		Program.Command("lost");
		Program.Command("found");
		Program.Command("video " + Url("clip") + " 7");
		WaitUntil(() => UnderTarget.Length > 0);
		Assert.Equal("frames", File.ReadAllText(Path.Combine(folder, "7.m4v")));
	}

	[Fact]
	public void CachedVideoPlaysWithoutDownload()
	{
		File.WriteAllText(Path.Combine(folder, "8.m4v"), "cached");
		Program.Command("video " + Url("missing") + " 8");
		Program.Command("wait 0.9");
		Assert.True(Player.isPlaying);
		Assert.Equal(Path.Combine(folder, "8.m4v"), Player.loadedFile);
	}

	[Fact]
	public void DownloadEndingAfterLossShowsDialogAndRestartsRecognition()
	{
		Program.Command("video " + Url("clip", "frames") + " 7");
		Program.Command("lost");
		Assert.False(Recognising);
		WaitUntil(() => GameObject.Find("Dialog"));
		Assert.NotNull(GameObject.Find("Dialog"));
		Assert.True(Recognising);
		Assert.Empty(UnderTarget);
	}

	[Fact]
	public void ModelShowsOnTargetUntilLost()
	{
		Program.Command("model " + Url("cube", "Cube") + " 9");
		WaitUntil(() => UnderTarget.Length > 0);
		Assert.Equal(new[] { "Cube(Clone)" }, UnderTarget);
		Program.Command("lost");
		Assert.Empty(UnderTarget);
		Assert.True(Recognising);
	}

	[Fact]
	public void ScanClearsModelAndVideoAndRestartsRecognition()
	{
		File.WriteAllText(Path.Combine(folder, "8.m4v"), "cached");
		Program.Command("model " + Url("cube", "Cube") + " 9");
		WaitUntil(() => UnderTarget.Length > 0);
		Program.Command("video " + Url("missing") + " 8");
		Assert.Equal(2, UnderTarget.Length);
		Program.Command("scan");
		Assert.Empty(UnderTarget);
		Assert.True(Recognising);
	}
}

/*
 * Plays the Texture2D frames from the Resources folder "Open" once, at 20 frames per second, on
 * the Video object's mesh, then disables itself.
 */
using System;
using UnityEngine;
public class LoadAnimation2 : MonoBehaviour
{
	public Texture[] PicAnimation;
	private float time;
	private float fps = 20f;
	public GameObject DrawBG;
	private int nowFram;
	private void Awake()
	{
		this.DrawBG = GameObject.Find("Video");
	}
	private void Start()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
		UnityEngine.Object[] textures = Resources.LoadAll("Open", typeof(Texture2D));
		this.PicAnimation = new Texture[textures.Length];
		textures.CopyTo(this.PicAnimation, 0);
	}
	private void Update()
	{
		this.time += Time.deltaTime;
		if (this.time >= 1.0 / this.fps)
		{
			this.nowFram++;
			this.time = 0f;
			if (this.nowFram >= this.PicAnimation.Length)
			{
				// Clamping keeps the final frame showing until StopLoad disables this component
				// 0.1 seconds later.
				this.nowFram = this.PicAnimation.Length;
				Invoke("StopLoad", 0.1f);
			}
		}
		// Counter n shows frame n - 1, so nothing shows before the first tick.
		if (this.nowFram > 0)
		{
			this.DrawBG.GetComponent<MeshRenderer>().material.mainTexture = this.PicAnimation[this.nowFram - 1];
		}
	}
	private void StopLoad()
	{
		GetComponent<LoadAnimation2>().enabled = false;
	}
}

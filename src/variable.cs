/*
 * Static flags any script can reach through the class name; each starts false.
 */
using UnityEngine;

public class variable : MonoBehaviour {
	public static bool IsVideoEnded = false;
	public static bool IsCleanFile;
	public static bool IsUpdeVideo;
	public static bool IsUpdeModel;
	public static bool IsUpdeALL;
}

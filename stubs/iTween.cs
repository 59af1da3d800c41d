// A plain stand-in for iTween, not iTween itself: only MoveTo, which src/ calls.
using UnityEngine;

/// <summary>
/// One move per object, updated each frame; it removes itself once the object is there.
/// </summary>
public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float duration, elapsed;

	/// <summary>
	/// The same move again lets the running one go on; another starts again from where the object is.
	/// </summary>
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null)
			tween = target.AddComponent<iTween>();
		else if (tween.to.Equals(position) && tween.duration == time)
			return;
		tween.from = target.transform.position;
		tween.to = position;
		tween.duration = time;
		tween.elapsed = 0f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = elapsed / duration;
		transform.position = t < 1f ? new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t) : to;
		if (t >= 1f)
			Destroy(this);
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bounces localScale from zero to one over duration, after delay. Setting elapsed to 0 replays it.
/// </summary>
public class EasingDemoCol : MonoBehaviour {

	public delegate float EasingFunction(float t,float b , float c, float d);

	private EasingFunction easing = Easing.Bounce;  // we will set our easing function here

	public float duration = 1f;   // how long will the animation last
	public float delay;  // how long will the animation delay
	public float elapsed;
	public Vector3 destination;
	private Vector3 source= Vector3.zero, delta = Vector3.one;  // setup our start and delta points

	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		// The bounds are strict, so the scale keeps its last sampled value. With duration 1 and a
		// final frame at 0.98, it stays near 0.989 rather than 1.
		if (elapsed > delay && elapsed < delay + duration) {  // only update transform if we are in animation
			Vector3 v3 = new Vector3 ();
			float t = elapsed - delay;
			v3.x = easing (t, source.x, delta.x, duration);
			v3.y = easing (t, source.y, delta.y, duration);
			v3.z = easing (t, source.z, delta.z, duration); 
			transform.localScale = v3;
		}
	}
}

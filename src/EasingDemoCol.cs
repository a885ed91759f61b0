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
		// The frame that steps past the end still runs, with the time held at duration, so the
		// scale ends exactly at one.
		if (elapsed > delay && elapsed - Time.deltaTime < delay + duration) {  // only update transform if we are in animation
			Vector3 v3 = new Vector3 ();
			float t = Mathf.Min (elapsed - delay, duration);
			v3.x = easing (t, source.x, delta.x, duration);
			v3.y = easing (t, source.y, delta.y, duration);
			v3.z = easing (t, source.z, delta.z, duration); 
			transform.localScale = v3;
		}
	}
}

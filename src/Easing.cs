/*
 * Bounce easing curve taking elapsed time t, start b, change c and duration d.
 */
using UnityEngine;
using UnityEngine.UI;

public class Easing {

	public static float Bounce(float t,float b , float c, float d)
	{
		if ((t/=d) < (1/2.75)) {
			return c * (7.5625f * t * t) + b;
		} else if (t < (2/2.75)) {
			return c * (7.5625f * (t-=(1.5f/2.75f)) * t + .75f) + b;
		} else if (t < (2.5/2.75)) {
			return c * (7.5625f * (t-=(2.25f/2.75f)) * t + .9375f) + b;
		} else {
			// At t equal to d, t becomes 1, so this branch gives 7.5625 × (1 − 2.625/2.75)² +
			// 0.984375 = 1 and returns c + b.
			return c * (7.5625f * (t-=(2.625f/2.75f)) * t + .984375f) + b;
		}
	}
}

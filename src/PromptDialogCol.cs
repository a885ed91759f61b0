/*
 * Scales a prompt image in with an easing curve and hides the dialog later. Update adds frame time
 * to elapsed. From delay until delay + duration, it evaluates the easing curve per axis from
 * source (zero) by delta (one), so the scale grows from 0 to 1. After EndTime it deactivates
 * PromptDialog and resets elapsed, so the animation replays when the dialog is shown again.
 */
using Assets.Scripts.Common.AudioFrame;
using Assets.Scripts.Common.AudioFrame.Core;
using UnityEngine.UI;
using UnityEngine;


public class PromptDialogCol : MonoBehaviour
{
    public GameObject PromptDialog;
    public Text DialogText;
    public Image PromptImg;
    public Vector3 destination;
    public float duration = 1.0f;
    public float delay;
    public float elapsed;
    public float EndTime = 3.0f;
    private EasingFunction easing = Easing.Bounce;
    private Vector3 source = Vector3.zero;
    private Vector3 delta = Vector3.one;

    /// <summary>
    /// Arguments are elapsed time, start value, total change and duration; the result equals the
    /// start value plus the change once the time reaches the duration.
    /// </summary>
    public delegate float EasingFunction(float t, float b, float c, float d);

    public void SetDialogText(string str)
    {
        DialogText.text = str;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // The frame that steps past the window still runs, with the time held at duration, so
        // scaling ends exactly at source + delta.
        if (elapsed > delay && elapsed - Time.deltaTime < delay + duration)
        {
            Vector3 value = new Vector3();
            float timePass = Mathf.Min(elapsed - delay, duration);
            value.x = easing(timePass, source.x, delta.x, duration);
            value.y = easing(timePass, source.y, delta.y, duration);
            value.z = easing(timePass, source.z, delta.z, duration);
            PromptImg.transform.localScale = value;
        }
        if (elapsed > EndTime)
        {
            PromptDialog.SetActive(false);
            elapsed = 0.0f;
        }
    }
}

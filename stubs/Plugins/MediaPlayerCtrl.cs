// Stand-in for the MediaPlayerCtrl video plug-in: no decoding; a loaded video "plays" for
// `length` seconds of game time, then raises OnEnd.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();
    public VideoEnd OnEnd;
    /// <summary>How long every video runs, in seconds (a setting; short by default).</summary>
    public static float length = 3f;
    public string m_strFileName;
    float position;
    bool playing;

    public void Load(string strFileName) { m_strFileName = strFileName; position = 0; playing = false; }
    public void Play() { if (!string.IsNullOrEmpty(m_strFileName)) playing = true; }
    public void Pause() { playing = false; }
    public void Stop() { playing = false; position = 0; }
    public bool isPlaying { get { return playing; } }

    void Update()
    {
        if (!playing) return;
        position += Time.deltaTime;
        if (position >= length)
        {
            playing = false;
            if (OnEnd != null) OnEnd();
        }
    }
}

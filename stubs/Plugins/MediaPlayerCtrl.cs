// Stand-in for the MediaPlayerCtrl video player component (EasyMovieTexture plugin), written from the calls in
// ShowknowledgeManager.cs: nothing is decoded or drawn; Load reports ready on the next frame when the file exists.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoReady();
    public delegate void VideoEnd();

    public bool m_bAutoPlay = true;
    public VideoReady OnReady;
    public VideoEnd OnEnd;

    string file;
    bool playing;
    bool readyPending;
    float loadTime;

    public void Load(string url)
    {
        file = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
        playing = false;
        readyPending = File.Exists(file);
        loadTime = Time.time;
        Debug.Log("MediaPlayerCtrl: load " + file + (readyPending ? "" : " (no such file)"));
    }

    public void Play()
    {
        if (file == null) return;
        playing = true;
        Debug.Log("MediaPlayerCtrl: play " + file);
    }

    public void Pause()
    {
        if (!playing) return;
        playing = false;
        Debug.Log("MediaPlayerCtrl: pause " + file);
    }

    public void UnLoad()
    {
        if (file == null) return;
        Debug.Log("MediaPlayerCtrl: unload " + file);
        file = null;
        playing = false;
        readyPending = false;
    }

    // Ready comes one frame after Load (a later frame has a later Time.time).
    void Update()
    {
        if (!readyPending || Time.time <= loadTime) return;
        readyPending = false;
        if (m_bAutoPlay) Play();
        if (OnReady != null) OnReady();
    }
}

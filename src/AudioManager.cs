/*
 * Plays audio clips on four AudioSource slots, numbered 1 to 4, loaded either from Resources or
 * through downloadManager, and can call a LoadAllOK callback once the clip's length has passed.
 * Both play entry points stop every coroutine on this component and overwrite the shared EVE
 * callback, so only the newest request's callback can fire.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 音频管理,目前bagMasger管理
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null for any script that reads it before this component's
    /// Start has run.
    /// </summary>
    public static AudioManager Instance = null; //Instance

    public AudioSource Asourse1;//存放音频
    public AudioSource Asourse2;
    public AudioSource Asourse3;
    public AudioSource Asourse4;
    /// <summary>
    /// WaitAudioEnd reads this field when its wait ends, not when the wait starts; each play call
    /// overwrites it, including with null.
    /// </summary>
    private downloadManager.LoadAllOK EVE;
    void Start()
    {
        Instance = this;
        SetAllVoiceValue();
    }
    /// <summary>
    /// 播放Resource引用文件
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="Level"></param>
    public void PlayRecouseAudio(string Path, int Level = 4, downloadManager.LoadAllOK eve = null)
    {
        // Cancels the pending wait of an earlier request so its callback cannot fire during this
        // one.
        StopAllCoroutines();
        EVE = eve;
        AudioClip AC = Resources.Load(Path) as AudioClip;
        if (EVE != null)
        {
            // Waits the clip length in scaled time. The wait starts whether or not the chosen
            // source is enabled, so the callback fires even when nothing played.
            StartCoroutine(WaitAudioEnd(AC.length));
        }
        PlayAudio(null, Level, AC);

    }

    /// <summary>
    /// Levels 1 to 4 select Asourse1 to Asourse4, and any other level plays nothing. A disabled
    /// source is skipped. With no clip, the source replays the clip it already holds.
    /// </summary>
    void PlayAudio(string Path, int Level = 4, AudioClip _AC = null)//播放器
    {
        AudioClip AC;
        if (_AC != null)
        {
            AC = _AC;
        }
        else
        {
            AC = Resources.Load(Path) as AudioClip;
        }
        switch (Level)
        {
            case 1:
                if (Asourse1.enabled)
                {
                    if (AC != null)
                    {
                        Asourse1.clip = AC;
                    }
                    Asourse1.Play();
                }
                break;
            case 2:
                if (Asourse2.enabled)
                {
                    if (AC != null)
                    {
                        Asourse2.clip = AC;
                    }
                    Asourse2.Play();
                }
                break;
            case 3:
                if (Asourse3.enabled)
                {
                    if (AC != null)
                    {
                        Asourse3.clip = AC;
                    }
                    Asourse3.Play();

                }
                break;
            case 4:
                if (Asourse4.enabled)
                {
                    if (AC != null)
                    {
                        Asourse4.clip = AC;
                    }
                    Asourse4.Play();
                }
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// 播放AB引用的文件
    /// </summary>
    /// <param name="Asbpath"></param>
    /// <param name="leve"></param>
    /// <param name="eve"></param>
    public void PlayABAudio(string Asbpath, int leve = 4, downloadManager.LoadAllOK eve = null)
    {
        StopAllCoroutines();
        EVE = eve;
        downloadManager.instance.Down(Asbpath, DownAudioCb);
    }

    private void DownAudioCb(DownCallBackData db)
    {
        if (db != null && db.assetBount != null)
        {
            AudioClip AC = (AudioClip)db.assetBount.mainAsset;
            // Downloaded audio always plays on source 4.
            PlayAudio(string.Empty, 4, AC);
            if (EVE != null)
            {
                StartCoroutine(WaitAudioEnd(AC.length));
            }
            db.assetBount.Unload(false);
        }
        else { Debug.Log("No Find Audio"); }
    }
    public void ClearVoice(int level)//清空一个播放台
    {
        switch (level)
        {
            case 1:
                Asourse1.Stop();
                break;
            case 2:
                Asourse2.Stop();
                break;
            case 3:
                Asourse3.Stop();
                break;
            case 4:
                Asourse4.Stop();
                break;
        }
    }
    IEnumerator WaitAudioEnd(float tim)
    {

        yield return new WaitForSeconds(tim);
        if (EVE != null)
        {
            EVE();
        }
    }
    public void ClearAllVoice()
    {
        Asourse1.Stop();
        Asourse2.Stop();
        Asourse3.Stop();
        Asourse4.Stop();
        // While the sources are disabled, PlayAudio skips every level until EnableVoice runs.
        Asourse1.enabled = false;
        Asourse2.enabled = false;
        Asourse3.enabled = false;
        Asourse4.enabled = false;
    }
    public void EnableVoice()
    {
        Asourse1.enabled = true;
        Asourse2.enabled = true;
        Asourse3.enabled = true;
        Asourse4.enabled = true;
        // Only source 1 resumes, and its clip restarts from the beginning. Sources 2 to 4 stay
        // silent until they are played again.
        if (Asourse1.clip != null)
        {
            Asourse1.Play();
        }
    }
    /// <summary>
    /// Runs once in Start. A later change to VoiceValue takes effect only when this is called
    /// again.
    /// </summary>
    public void SetAllVoiceValue()
    {
        Asourse1.volume = Singleton<ProjectDef>.Instance.VoiceValue;
        Asourse2.volume = Singleton<ProjectDef>.Instance.VoiceValue;
        Asourse3.volume = Singleton<ProjectDef>.Instance.VoiceValue;
        Asourse4.volume = Singleton<ProjectDef>.Instance.VoiceValue;
    }
}

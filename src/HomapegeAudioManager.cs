/*
 * Holds the home scene's three audio sources and plays entries from the audio table on the one
 * chosen by level 1 to 3. It can fade the first source, which carries the background music. Start
 * sets all volumes from the global VoiceValue and then plays music 1 on source 1.
 */
using UnityEngine;

/// <summary>
/// 首页音频管理
/// </summary>
public class HomapegeAudioManager : MonoBehaviour
{
    public static HomapegeAudioManager instance = null;

    public AudioSource Asourse1;//背景音乐
    public AudioSource Asourse2;
    public AudioSource Asourse3;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SetAllVoiceValue();
        PlayNormalMusic(1);
    }
    /// <summary>
    /// 播放音乐表（AppMusic）中的音乐
    /// </summary>
    /// <param name="MusicID">音乐ID</param>
    /// <param name="Level">播放台</param>
    public void PlayNormalMusic(int MusicID, int Level = 1)
    {
        AudioBaseData data = Singleton<AudioBaseDataManager>.Instance.GetAudioBaseData(MusicID);
        AudioSource source = GetSource(Level);
        // A level outside 1 to 3 gives no source, and so does an unknown MusicID; either way
        // nothing plays.
        if (data == null || source == null)
        {
            Debug.Log("No Find Audio");
            return;
        }
        // If the clip fails to load, the source keeps its previous clip but is still restarted
        // below.
        AudioClip AC = Resources.Load(data.MusicPath) as AudioClip;
        if (AC != null)
        {
            source.clip = AC;
        }
        // The entry's start volume is scaled by the global setting, e.g. 0.5 × 0.8 gives 0.4.
        source.volume = data.MusicStartValue * Singleton<ProjectDef>.Instance.VoiceValue;
        source.Play();
    }
    /// <summary>
    /// 背景音乐音量渐变
    /// </summary>
    public void TweenAudioVolime(float startvalue, float endvalue, float time)
    {
        // Only Asourse1 is faded.
        JM_Tween.DoAudioVoluce(Asourse1, startvalue, endvalue, time, 0);
    }
    public void SetAllVoiceValue()
    {
        Asourse1.volume = Singleton<ProjectDef>.Instance.VoiceValue;
        Asourse2.volume = Singleton<ProjectDef>.Instance.VoiceValue;
        Asourse3.volume = Singleton<ProjectDef>.Instance.VoiceValue;
    }
    AudioSource GetSource(int Level)
    {
        switch (Level)
        {
            case 1:
                return Asourse1;
            case 2:
                return Asourse2;
            case 3:
                return Asourse3;
        }
        return null;
    }
}

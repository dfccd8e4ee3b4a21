/*
 * Gives each clip name its own AudioSource on this object, made on first use and kept in Sounds,
 * so playing a name again restarts that same source. Every frame, Update sets each source back to
 * the current settings volume and calls a pending end callback once its source has stopped. Volume
 * reads GameManager.Instance.SettingsDate, so that must be loaded before any sound plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频管理：按名字从 Resources/Audio 读取声音，音效和音乐按设置中的音量播放
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    private Dictionary<string, Sound> Sounds = new Dictionary<string, Sound>();

    //由 GameManager 添加在常驻对象上
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="soundName">声音名字</param>
    /// <param name="loop">循环播放</param>
    /// <param name="interrupts">打断同类的其它声音</param>
    /// <param name="callback">播放结束时调用</param>
    /// <param name="audioTybe">音效或音乐</param>
    public Sound PlayNewSound(string soundName, bool loop = false, bool interrupts = false, Action<Sound> callback = null, GameData.AudioTybe audioTybe = GameData.AudioTybe.Sound)
    {
        if (interrupts)
        {
            // Interrupting stops every source of the same type, including the one for this very
            // name, which is restarted below.
            foreach (Sound other in Sounds.Values)
            {
                if (other.AudioTybe == audioTybe)
                {
                    other.AudioSource.Stop();
                }
            }
        }
        Sound sound;
        if (!Sounds.TryGetValue(soundName, out sound))
        {
            sound = new Sound();
            sound.Name = soundName;
            sound.AudioSource = gameObject.AddComponent<AudioSource>();
            sound.AudioSource.clip = Resources.Load<AudioClip>("Audio/" + soundName);
            Sounds.Add(soundName, sound);
        }
        sound.AudioTybe = audioTybe;
        // A new callback replaces one still pending from an earlier play of this name, so that
        // earlier callback never fires.
        sound.Callback = callback;
        sound.AudioSource.loop = loop;
        sound.AudioSource.volume = Volume(audioTybe);
        sound.AudioSource.Play();
        return sound;
    }

    float Volume(GameData.AudioTybe audioTybe)
    {
        return audioTybe == GameData.AudioTybe.Music ? GameManager.Instance.SettingsDate.Music : GameManager.Instance.SettingsDate.Sound;
    }

    void Update()
    {
        // A copy is iterated because a callback may play a new name and add to Sounds while the
        // loop runs.
        foreach (Sound sound in new List<Sound>(Sounds.Values))
        {
            //设置界面调节的音量随时生效
            sound.AudioSource.volume = Volume(sound.AudioTybe);
            if (sound.Callback != null && !sound.Playing)
            {
                Action<Sound> callback = sound.Callback;
                // The callback is cleared before the call so it fires only once; a Stop from an
                // interrupt also counts as an end and fires it.
                sound.Callback = null;
                callback(sound);
            }
        }
    }
}

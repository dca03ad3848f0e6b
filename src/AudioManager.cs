/*
 * Plays sound effects through a small rotating pool of AudioSources and runs one looping
 * background-music source. Effects are found by enum in the public SoundAudioClips array, and the
 * first matching entry supplies the clip and volume. The music source is created on first use;
 * later track changes fade the current track out before switching.
 */
using System;
using UnityEngine;


public class AudioManager : Singleton<AudioManager>
{
    [Serializable]
    public class SoundAudioClip
    {
        public SoundEffects soundEffect;
        public AudioClip audioClip;
        public float volume = 1f;
    }

    public enum SoundEffects
    {
        SoundSwapCharacterSuccess, SoundSwapCharacterFailure,CharacterDash,ReactionHappened,
        BackGroundMusicOne,
        BackGroundMusicTwo,
        XianglingXuanZhan,XianglingDeath,
        StageChangeOne,StageChangeTwo,
        Success,Failure,
        ZhongliStartFight,
        ZhongliStageChangeOne,ZhongliStageChangeTwo,ZhongliEndFight,
        ZhongliBGMOne,ZhongliBGMTwo
    }
    public SoundAudioClip[] SoundAudioClips;

    AudioSource[] audioSources;

    /// <summary>
    /// Three sources, used in rotation, let overlapping effects start on separate AudioSources.
    /// </summary>
    private int sourceCount = 3;
    private int nowSourceIndex = 0;

    public AudioSource bgmSource;

    private void Awake()
    {
        // Each pool source lives on its own new GameObject named Sound.
        audioSources = new AudioSource[sourceCount];
        for (int i = 0; i < sourceCount; i++)
        {
            GameObject audioSourceObject = new GameObject("Sound");
            audioSources[i] = audioSourceObject.AddComponent<AudioSource>();
        }
    }

    public void PlaySound(SoundEffects soundEffects)
    {
        foreach(SoundAudioClip soundAudioClip in SoundAudioClips)
        {
            if(soundAudioClip.soundEffect == soundEffects)
            {
                playSound(soundAudioClip.audioClip, soundAudioClip.volume);
                return;
            }
        }
        Debug.LogWarning("AudioManager Sound Not Found");
        return;
    }
    public void PlaySound(AudioClip audioClip, float volume = 1f)
    {
        if(audioClip != null)
        {
            playSound(audioClip, volume);
            return;
        }
        Debug.LogWarning("AudioManager audioClip is null");
    }

    private void playSound(AudioClip audioClip, float volume = 1f)
    {
        // The index advances before playing, so the first call uses index 1; with three sources
        // the order is 1, 2, 0, 1 and so on.
        nowSourceIndex = (nowSourceIndex+1)%sourceCount;
        audioSources[nowSourceIndex].PlayOneShot(audioClip);
        audioSources[nowSourceIndex].volume = volume;
    }
    private void playBGM(AudioClip audioClip, float volume = 1f)
    {
        // The first call creates the source and starts the clip at once, with no fade.
        if(bgmSource == null)
        {
            GameObject bgm = new GameObject("BGM");
            bgmSource = bgm.AddComponent<AudioSource>();
            bgmSource.clip = audioClip;
            bgmSource.volume = volume;
            bgmSource.Play();
            bgmSource.loop = true;
        }
        else
        {
            float changeTime = 1.5f;
            // When a source already exists, the new clip starts only after 1.5 seconds. Meanwhile
            // the volume falls linearly from the new entry's volume, so mowTime 0.75 gives half of
            // it.
            this.AttachTimer(changeTime, () => {
                bgmSource.clip = audioClip;
                bgmSource.volume = volume;
                bgmSource.Play();
                bgmSource.loop = true;
            }, (mowTime) => {
                bgmSource.volume = volume*(1-(mowTime/changeTime));
            });
        }
    }
    public void ChangeBGM(SoundEffects soundEffects)
    {
        foreach(SoundAudioClip soundAudioClip in SoundAudioClips)
        {
            if(soundAudioClip.soundEffect == soundEffects)
            {
                playBGM(soundAudioClip.audioClip, soundAudioClip.volume);
                return;
            }
        }
        Debug.LogWarning("AudioManager Sound Not Found");
        return;
    }
    public void StopBGM()
    {
        if(bgmSource != null)
        {
            // Fades from the current volume to zero over one second and then stops; the clip stays
            // assigned.
            float nowVolume = bgmSource.volume;
            float changeTime = 1f;
            this.AttachTimer(changeTime, () => bgmSource.Stop(), (mowTime) => {
                    bgmSource.volume = nowVolume*(1-(mowTime/changeTime));
                });
        }
    }
}

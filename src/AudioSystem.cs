/*
 * Declares a serializable string UnityEvent and an AudioSystem singleton.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityAnimationEvent : UnityEvent<string>
{
}
public class AudioSystem : Singleton<AudioSystem>
{
    public void PlayAudioClip()
    {

    }
}

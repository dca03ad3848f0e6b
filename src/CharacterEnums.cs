/*
 * Shared enums for character status and ability kinds, plus a serializable pairing of an audio
 * name with its clip.
 */
using System;
using UnityEngine;

public enum CharacterStatus
{
    Normal = 0,
    Frozen,
    Imprisoned,
    Death,
    Stopped
}

public enum AbilityKind
{
    NormalAttack,
    ElementalSkill,
    ElementalBurst
}

[Serializable]
public class CharacterAudioClipConfig
{
    public string audioName;
    public AudioClip clip;
}

// Stand-in for Sound Manager Pro (AntiLunchBox): the static SoundManager the game calls.
// Nothing is heard here; it hands out named clips and keeps the mute flags.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void SongCallBack();

public static class SoundManager
{
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public static bool MusicMuted { get; private set; }
    public static bool SFXMuted { get; private set; }

    // The ducking argument is the game's own global SoundDuckingSetting (src/Enumerations.cs), taken as an Enum.
    public static void PlaySFX(string clipName, bool looping = false, float delay = 0f, float volume = float.MaxValue,
        float pitch = float.MaxValue, Vector3 location = default, SongCallBack runOnEndFunction = null,
        Enum duckingSetting = null, float duckVolume = 0f, float duckPitch = 1f)
    {
        PlaySFX(Load(clipName), looping, delay, volume, pitch, location, runOnEndFunction, duckingSetting, duckVolume, duckPitch);
    }

    public static void PlaySFX(AudioClip clip, bool looping = false, float delay = 0f, float volume = float.MaxValue,
        float pitch = float.MaxValue, Vector3 location = default, SongCallBack runOnEndFunction = null,
        Enum duckingSetting = null, float duckVolume = 0f, float duckPitch = 1f)
    {
    }

    public static void PlayCappedSFX(AudioClip clip, string cappedID)
    {
    }

    public static AudioClip Load(string clipName)
    {
        if (!clips.TryGetValue(clipName, out var clip))
        {
            clip = AudioClip.Create(clipName, 1, 1, 44100, false);
            clips[clipName] = clip;
        }
        return clip;
    }

    // A group here is one clip named after the group.
    public static AudioClip LoadFromGroup(string groupName) => Load(groupName);

    public static void MuteMusic(bool toggle) => MusicMuted = toggle;

    public static void MuteSFX(bool toggle) => SFXMuted = toggle;
}

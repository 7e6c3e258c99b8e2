/*
 * Drives the AudioManager's static calls on a freshly loaded scene and checks them. The manager
 * comes into being on the first call, built from the "AudioManager" resource prefab. Clips are
 * found by enum or passed in directly, and each plays on a channel whose volume governs its
 * sources. A single-source channel swaps or crossfades one clip for another. A multi-source
 * channel reuses an idle source before it makes another, and it can lend sources out or take in
 * outside ones. Sounds are checked through the "sound:" lines that GameTest captures from the
 * console, and errors through the captured error stream.
 */
using System.Collections.Generic;
using NORRATRA.AudioManager;
using UnityEngine;
using Xunit;

public class AudioManagerTests : GameTest
{
    /// <summary>
    /// Looks up the asset's clip for an enum value, so the overloads that take an AudioClip and a
    /// channel can be given the same clips.
    /// </summary>
    static AudioClip Clip(AudioClip_Enum clip) => AudioManager.GetClip(clip);

    [Fact]
    public void TheFirstCallMakesTheManagerThatPlaysEachClipOnItsChannel()
    {
        AudioSource fire = AudioManager.Play(AudioClip_Enum.PLAYER_FIRE);
        AudioManager prefab = ((GameObject)Host.resources["AudioManager"]).GetComponent<AudioManager>();
        // The running manager is a copy of the prefab's component, not the component itself, yet
        // it keeps a reference to the same clip asset.
        Assert.NotSame(prefab, AudioManager.Instance);
        Assert.Same(prefab.clipScriptableObj, AudioManager.Instance.clipScriptableObj);
        Assert.Equal("PLAYER_FIRE", fire.clip.name);
        Assert.True(fire.isPlaying && Played("PLAYER_FIRE"));
        AudioSource swoosh = AudioManager.Play(Clip(AudioClip_Enum.SWOOSH), AudioChannel_Enum.SFX);
        Assert.NotSame(fire, swoosh);
        AudioSource at = AudioManager.Play3D(AudioClip_Enum.NO_AMMO, new Vector3(1, 2, 0));
        // Play3D makes the source fully spatial (spatialBlend 1) and puts it at the given point.
        Assert.Equal(1, at.spatialBlend);
        Assert.Equal(new Vector3(1, 2, 0), at.transform.position);
        at = AudioManager.Play3D(Clip(AudioClip_Enum.GAME_OVER), AudioChannel_Enum.SFX, new Vector3(3, 4, 0));
        Assert.Equal(new Vector3(3, 4, 0), at.transform.position);
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, .5f);
        Assert.Equal(.5f, AudioManager.GetChannelVolume(AudioChannel_Enum.SFX));
        // Setting the channel volume also changes a source that is already playing, so
        // PLAYER_FIRE's default channel must be SFX.
        Assert.Equal(.5f, fire.volume);
        AudioSource bgm = AudioManager.Play(AudioClip_Enum.BGM);
        // One second of running comes before the check, so the level read is the one the BGM
        // source holds after that second.
        Host.Run(1);
        Assert.True(bgm.isPlaying && bgm.loop);
        Assert.Equal(.35f, bgm.volume);
    }

    [Fact]
    public void AnUnknownClipOrChannelGivesNullAndAnError()
    {
        // 99 and 9 are cast to enum values outside the defined clips and channels; each call gives
        // null and writes its message to the captured error stream.
        Assert.Null(AudioManager.Play((AudioClip_Enum)99));
        Assert.Contains("Invalid clip", errors.ToString());
        Assert.Null(AudioManager.Play(Clip(AudioClip_Enum.BGM), (AudioChannel_Enum)9));
        Assert.Contains("Invalid channel", errors.ToString());
    }

    [Fact]
    public void ASingleSourceChannelPlaysOneClipAndRefusesTheOneItHolds()
    {
        AudioSource bgm = AudioManager.Play(AudioClip_Enum.BGM);
        // A second request for the clip the channel already holds is refused with null.
        Assert.Null(AudioManager.Play(AudioClip_Enum.BGM));
        AudioSource swoosh = AudioManager.Play(Clip(AudioClip_Enum.SWOOSH), AudioChannel_Enum.BGM);
        Assert.True(swoosh.isPlaying);
        // A different clip starts, and the source that held BGM stops, so only one clip on the
        // channel is heard.
        Assert.False(bgm.isPlaying);
    }

    [Fact]
    public void ANonLoopingSingleSourceChannelCrossfades()
    {
        // An asset of its own: BGM is a non-looping single-source channel.
        Host.Unload();
        var clips = ScriptableObject.CreateInstance<AudioClipsScriptableObject>();
        clips.channelList = new List<AudioChannelList> { new AudioChannelList { type = AudioChannelType.SINGLE_SOURCE_NO_LOOP } };
        clips.clipList = new List<SingleAudioClip>();
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var prefab = new GameObject("AudioManager");
        prefab.transform.SetParent(prefabs.transform);
        prefab.AddComponent<AudioManager>().clipScriptableObj = clips;
        Host.resources["AudioManager"] = prefab;
        // Any call creates the manager from the resource; the volume query is used only for that.
        AudioManager.GetChannelVolume(AudioChannel_Enum.BGM);
        Host.Run(.02f);
        // 441000 samples at 44100 Hz make a 10 s clip, so "A" is still playing when "B" comes in.
        // "D" and "E", at 44100 samples, last 1 s.
        AudioSource first = AudioManager.Play(AudioClip.Create("A", 441000, 1, 44100, false), AudioChannel_Enum.BGM);
        AudioSource second = AudioManager.Play(AudioClip.Create("B", 441000, 1, 44100, false), AudioChannel_Enum.BGM, .5f);
        // After .26 s the .5 s crossfade is about halfway. One source is falling from .35 and the
        // other is rising toward it, which puts both near .175, inside .1 to .25.
        Host.Run(.26f);
        Assert.InRange(first.volume, .1f, .25f);
        Assert.InRange(second.volume, .1f, .25f);
        // At .56 s the fade is over: "A" has stopped and "B" holds the full .35.
        Host.Run(.3f);
        Assert.False(first.isPlaying);
        Assert.True(second.isPlaying);
        Assert.Equal(.35f, second.volume);
        // A crossfade begun during another takes the incoming source; a clip played after the heard one ended is kept.
        AudioManager.Play(AudioClip.Create("C", 441000, 1, 44100, false), AudioChannel_Enum.BGM, .5f);
        Host.Run(.26f);
        AudioSource fourth = AudioManager.Play(AudioClip.Create("D", 44100, 1, 44100, false), AudioChannel_Enum.BGM, .5f);
        // "D" is 1 s long. After .6 s it has fully replaced "B" at .35, even though its fade began
        // while "C" was still coming in.
        Host.Run(.6f);
        Assert.True(fourth.isPlaying && !second.isPlaying);
        Assert.Equal(.35f, fourth.volume);
        // After .5 s more, 1.1 s have passed since "D" began, so it has ended. "E" is then
        // accepted and plays.
        Host.Run(.5f);
        Assert.True(AudioManager.Play(AudioClip.Create("E", 44100, 1, 44100, false), AudioChannel_Enum.BGM).isPlaying);
    }

    [Fact]
    public void AMultiSourceChannelGrowsOnlyWhenAllPlayAndLendsItsSources()
    {
        AudioClip hit = Clip(AudioClip_Enum.PLAYER_HIT);
        AudioSource a = AudioManager.Play(hit, AudioChannel_Enum.SFX);
        AudioSource b = AudioManager.Play(hit, AudioChannel_Enum.SFX);
        // "a" is still playing, so the second play gets a new source.
        Assert.NotSame(a, b);
        Host.Run(.6f);
        // After .6 s both sources are idle, and the first one is reused instead of making a third.
        Assert.Same(a, AudioManager.Play(hit, AudioChannel_Enum.SFX));
        Assert.Same(b, AudioManager.ReserveSrc(AudioChannel_Enum.SFX));
        // "a" is playing and "b" is reserved, so neither can be used and a new source is made.
        Assert.NotSame(b, AudioManager.Play(hit, AudioChannel_Enum.SFX));
        AudioManager.ReturnSrc(b, AudioChannel_Enum.SFX);
        // Once "b" is returned it is the only idle source, so the next play takes it.
        Assert.Same(b, AudioManager.Play(hit, AudioChannel_Enum.SFX));
        AudioSource faded = AudioManager.Play(hit, AudioChannel_Enum.SFX, .5f);
        // With a fade time of .5 s the source starts at 0. It is checked about halfway, then at
        // its full level of 1.
        Assert.Equal(0, faded.volume);
        Host.Run(.26f);
        Assert.InRange(faded.volume, .3f, .7f);
        Host.Run(.3f);
        Assert.Equal(1, faded.volume);
        AudioSource outside = new GameObject("Outside").AddComponent<AudioSource>();
        // An outside source attached to the channel follows volume changes until RemoveSrc
        // detaches it; after that it keeps its last level of .4.
        AudioManager.AttachSrc(outside, AudioChannel_Enum.SFX);
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, .4f);
        Assert.Equal(.4f, outside.volume);
        AudioManager.RemoveSrc(outside, AudioChannel_Enum.SFX);
        AudioManager.SetChannelVolume(AudioChannel_Enum.SFX, .8f);
        Assert.Equal(.4f, outside.volume);
    }
}

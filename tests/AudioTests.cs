/*
 * Drives the static Audio class through timed frames, checking music fading, switching, stopping
 * and reloading, then one-shot sounds and their cleanup. Each frame lasts an eighth of a second,
 * so frame counts map to exact seconds. Audio state is static and shared, so each test ends with
 * the music stopped or a changed volume put back to its default.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void MusicFadesInSwitchesWithAFadeAndStops()
    {
        Audio.PlayMusic("a", 0);
        Host.Frames();
        AudioSource music = Audio.musicAudio;
        Assert.Equal("a", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(0f, music.volume);
        // Twenty frames are 2.5 seconds: the volume is 0.25 here, and after another 2.5 seconds it
        // reaches the index-0 music volume.
        Host.Frames(20);
        Assert.Equal(0.25f, music.volume);
        Host.Frames(20);
        Assert.Equal(Audio.getMusicVolume(0), music.volume);

        // Another name: the current track plays on while it fades out over a second and is freed,
        // then the new one fades in.
        Audio.PlayMusic("b", 0);
        // Five frames in (0.625 s), track a is still fading out at 0.25; four frames more (1.125
        // s) and b has replaced it, and a's cached clip is gone.
        Host.Frames(5);
        Assert.Equal("a", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(0.25f, music.volume);
        Host.Frames(4);
        Assert.Equal("b", music.clip.name);
        Assert.Null(AssetsCachePool.GetFromCache("Music/a"));

        // The same name only plays again; a new volume applies at once and ends the fade.
        Audio.PlayMusic("b", 1);
        // Playing the current name starts no new load, and currentMusic takes the second argument,
        // 1.
        Assert.Null(AssetsCachePool.GetLoadingAsset("Music/b"));
        Assert.Equal(1, Audio.currentMusic);
        Audio.setMusicVolume(0.2f, 1);
        Host.Frames(5);
        Assert.Equal(0.2f, music.volume);

        Audio.StopMusic();
        Host.Frames(12);
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);
        Assert.Null(AssetsCachePool.GetFromCache("Music/b"));
        // The volume for index 1 goes back to its default so later tests start from it.
        Audio.setMusicVolume(Audio.DEFAULT_MUSIC_VOLUME, 1);

        // The same name once its source is gone, as after a scene change: loaded and played anew.
        Audio.PlayMusic("a", 0);
        Host.Frames();
        Object.DestroyImmediate(Audio.musicAudio.gameObject);
        Audio.PlayMusic("a", 0);
        Host.Frames();
        Assert.True(Audio.musicAudio != null);
        Assert.Equal("a", Audio.musicAudio.clip.name);
        Assert.True(Audio.musicAudio.isPlaying);
        Audio.StopMusic();
        Host.Frames(9);
    }

    [Fact]
    public void OneShotSoundPlaysAtItsPositionForTheClipsLength()
    {
        AssetsCachePool.Release(true);
        Audio.PlaySound("hit", new Vector3(1, 2, 3), 0);
        Host.Frames();
        Transform shot = Audio.SoundRoot.Find("One shot audio_hit");
        AudioSource source = shot.GetComponent<AudioSource>();
        Assert.Equal(new Vector3(1, 2, 3), shot.position);
        Assert.True(source.isPlaying);
        Assert.Equal(Audio.getSoundVolume(0), source.volume);
        // The one-shot object outlives four frames and is destroyed during the fifth, once the
        // clip has played out.
        Host.Frames(3);
        Assert.True(shot != null);
        Host.Frames();
        Assert.True(shot == null);

        var obj = new GameObject("speaker");
        AudioSource own = obj.AddComponent<AudioSource>();
        // Given an object with its own AudioSource, the clip plays on that source, and the true
        // argument makes it loop.
        Audio.PlaySound("hit", 0, obj, true);
        Host.Frames();
        Assert.Equal("hit", own.clip.name);
        Assert.True(own.loop);
        Assert.True(own.isPlaying);
    }

    [Fact]
    public void ZeroVolumeLoadsNothingAndClearSoundSilencesEveryOneShot()
    {
        Audio.setSoundVolume(0, 1);
        Audio.PlaySound("hit", 1);
        // With the sound volume at zero, nothing is loaded and no one-shot object is made.
        Assert.Null(AssetsCachePool.GetLoadingAsset("Sound/hit"));
        Host.Frames();
        Assert.Null(Audio.SoundRoot.Find("One shot audio_hit"));
        Audio.setSoundVolume(Audio.DEFAULT_SOUND_VOLUME, 1);

        Audio.PlaySound("hit", 1);
        Audio.PlaySound("hit", 1);
        Host.Frames();
        Transform shot = Audio.SoundRoot.Find("One shot audio_hit");
        Audio.ClearSound();
        // ClearSound deactivates the playing one-shots at once; both are destroyed by the next
        // frame, which leaves SoundRoot empty.
        Assert.False(shot.gameObject.activeSelf);
        Host.Frames();
        Assert.Equal(0, Audio.SoundRoot.childCount);
    }
}

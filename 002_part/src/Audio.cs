/*
 播放音次服务器
 * 分为背景音乐 和 音效
 *  一个背景音乐的AudioSource
 *  多个音效的AudioSource
*/
using UnityEngine;

/// <summary>
/// Plays background music on one shared looping source and sound effects on their own sources,
/// loading clips through AssetsCachePool.
/// </summary>
public class Audio : MonoBehaviour
{
	/// <summary>
	/// Created on first use by checkMusicAudioObj or PlayMusic(int).
	/// </summary>
	public static AudioSource musicAudio;
	public const float DEFAULT_MUSIC_VOLUME = 0.5f;
	public const float DEFAULT_SOUND_VOLUME = 1f;

    /// <summary>
    /// 背景音乐音量.
    /// </summary>
    private static float[] musicVolume = {DEFAULT_MUSIC_VOLUME, DEFAULT_MUSIC_VOLUME, DEFAULT_MUSIC_VOLUME };

    /// <summary>
    /// 音效音量.
    /// </summary>
    private static float[] soundVolume = { DEFAULT_SOUND_VOLUME, DEFAULT_SOUND_VOLUME, DEFAULT_SOUND_VOLUME };

    /// <summary>
    /// 当前背景音乐类型.
    /// </summary>
    public static int currentMusic = -1;

    /// <summary>
    /// Cleared by StopMusic, so the next PlayMusic with the same name loads again.
    /// </summary>
    public static string currentMusicName = string.Empty;

    /// <summary>
    /// 音效.
    /// </summary>
    private static Transform mSoundRoot;

	public static Transform SoundRoot
	{
		get {
            // Created lazily and recreated if it has been destroyed.
            if (mSoundRoot == null)
                mSoundRoot = new GameObject("Sound Root").transform;
            return mSoundRoot;		
		}
	}
	
	/// <summary>
	/// 设置背景音乐音量.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="index">Index.</param>
	public static void setMusicVolume(float v, int index)
	{
		checkMusicAudioObj();
		
		musicVolume[index] = v;
		if (currentMusic == index)
		{
			// Any running fade is stopped first, so it can't overwrite the volume just set.
			iTween.Stop(musicAudio.gameObject);
			musicAudio.volume=v;
		}
	}
	
	/// <summary>
	/// 设置音效音量.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="index">Index.</param>
	public static void setSoundVolume(float v, int index) {
        // Only sounds started later use the new volume; sources already playing keep theirs.
        soundVolume[index] = v;
	}
	
	/// <summary>
	/// 获取背景音乐音量.
	/// </summary>
	/// <returns>The music volume.</returns>
	public static float getMusicVolume(int index)
	{
		return musicVolume[index];
	}
	
	/// <summary>
	/// 获取音效音量.
	/// </summary>
	/// <returns>The sound volume.</returns>
	public static float getSoundVolume(int index)
	{
		return soundVolume[index];	
	}
    

    /// <summary>
    /// 从缓存或者下载获取音效.
    /// </summary>
    private static void getAudio(string name, bool cache, CallBack<AudioClip, CacheInfoData> complete)
	{
        string _path = Paths.getAudioPath(name);
        // Loads with no owning object; complete runs only on success, so a failed load never
        // reaches the caller.
        AssetsCachePool.Load(null, _path, (CacheInfoData info, object[] args) => {
            if (info != null)
            {
                complete((AudioClip)info.LoadedObj, info);
            }
        });
	}
	
	private static void checkMusicAudioObj()
	{
        if (musicAudio == null)
        {
            musicAudio = new GameObject().AddComponent<AudioSource>();
            musicAudio.loop = true;
            musicAudio.gameObject.name = "AudioMusic";
        }
	}

    // 上一次播放的音乐.
    private static CacheInfoData mLastCacheMusic;

    /// <summary>
    /// 播放背景音乐.
    /// </summary>
    public static void PlayMusic(string name, int musicType)
	{
		if(string.IsNullOrEmpty(name))
			return;
			
		// Same name: the loaded clip is played again without reloading, unless its source is gone.
		if (currentMusicName == name && musicAudio != null)
		{
			if (musicType != currentMusic)
				currentMusic = musicType;

			musicAudio.Play();
            return;
        }

        currentMusic = musicType;
        // Set before the load finishes, so a repeat call with the same name while loading just
        // calls Play on the existing source.
        currentMusicName = name;

        checkMusicAudioObj();
            
		getAudio("Music/" + name, false, delegate(AudioClip ac, CacheInfoData cacheInfo)
		{   
			if(ac == null)
			{
                return;
            }
            // The music object is registered as a reference on the clip's cache entry.
            cacheInfo.GameObjRefList.Add(musicAudio.gameObject);

            // No clip means nothing is playing, so the new track starts at once. Otherwise the old
            // one keeps playing while it fades out over 1 second, and is force-freed unless it is
            // the same path.
            if (musicAudio.clip == null)
            {
                mLastCacheMusic = cacheInfo;
                musicAudio.clip = ac;
                musicAudio.Stop();
                PlayMusic(musicType);
            }
            else
            {
                iTween.AudioTo(
                musicAudio.gameObject,
                0, 1, delegate()
                {
                    if (mLastCacheMusic != null && cacheInfo.Path != mLastCacheMusic.Path)
                        AssetsCachePool.RemoveFromCache(mLastCacheMusic.Path, true);

                    mLastCacheMusic = cacheInfo;
                    musicAudio.clip = ac;
                    musicAudio.Stop();
                    PlayMusic(musicType);
                });
            }
		} );
    }
	
	/// <summary>
	/// Starts at volume 0 and fades to that type's volume over 5 seconds, for example from 0 to 0.5
	/// with the default setting.
	/// </summary>
	public static void PlayMusic(int musicType)
	{
		if(musicAudio==null)
		{
			musicAudio = new GameObject().AddComponent<AudioSource>();
			musicAudio.loop = true;
			musicAudio.gameObject.name = "BackgroundMusic";
		}
		currentMusic = musicType;
		musicAudio.volume = 0.0f;
		musicAudio.Play();
		
		iTween.AudioTo
		(
			musicAudio.gameObject,
			musicVolume[musicType],
			5
		);
	}
	
	/// <summary>
	/// 停止背景音乐.
	/// </summary>
	public static void StopMusic()
	{
		if(musicAudio==null)
			return;
			
		// Cleared at once; after a 1-second fade to silence the source is stopped, its clip
		// removed, and the track force-freed from the cache.
		currentMusicName = string.Empty;
        
        iTween.AudioTo
		(
			musicAudio.gameObject,
			0, 1, delegate(){
				if(null!=musicAudio)
				{
					musicAudio.Stop();
					musicAudio.clip = null;
				}
                if (mLastCacheMusic != null)
                {
                    AssetsCachePool.RemoveFromCache(mLastCacheMusic.Path, true);
                }
                mLastCacheMusic = null;
            }
		);
        
    }
	
	public static void PlaySound(string name,  Vector3 pos, int soundType, CallBack<AudioSource> callback = null)
	{
		// At zero volume nothing is loaded or created.
		if(name.Length == 0 || soundVolume[soundType] <= 0)
			return;
		
        string _path = "Sound/" + name;
        getAudio(_path, true, delegate (AudioClip ac, CacheInfoData cacheInfo)
        {
			if(ac == null)
			{
				return;
			}
            // Each play gets its own object under SoundRoot, registered on the cache entry and
            // destroyed after the clip's length.
            GameObject soundObject = new GameObject("One shot audio_" + name);
            soundObject.transform.SetParent(SoundRoot, false);
            soundObject.transform.position = pos;

            AudioSource source = (AudioSource)soundObject.AddComponent(typeof(AudioSource));
            source.clip = ac;
            source.volume = soundVolume[soundType];
            source.Play();
            cacheInfo.GameObjRefList.Add(soundObject);
            SetTimeout.add(source.clip.length, delegate ()
            {
                Destroy(soundObject);
            }, true, true);

            if (callback != null)
                callback(source);
        });
    }
	
	
	public static void PlaySound(string name, int soundType,GameObject obj,bool _loop=false, CallBack<AudioSource> callback = null)
	{
		if(name.Length == 0 || soundVolume[soundType] <= 0)
			return;

        string _path = "Sound/" + name;
        getAudio(_path, true, delegate (AudioClip ac, CacheInfoData cacheInfo)
        {
			if(ac != null)
			{
				// An AudioSource already on obj is reused, which stops whatever it was playing.
				AudioSource source = obj.GetComponent<AudioSource>();
				if (source == null)
					source = obj.AddComponent<AudioSource>();
					
				source.Stop();
				source.volume = soundVolume[soundType];
				source.clip = ac;
				source.loop = _loop;
				source.Play();
				if (callback != null)
					callback(source);
			}
		});
	}
	
	/// <summary>
	/// 播放音效.
	/// </summary>
	/// <param name="name"></param>
	public static void PlaySound(string name, int soundType, CallBack<AudioSource> callback = null)
	{
        // Plays at the world origin.
        PlaySound(name, Vector3.zero, soundType, callback);
    }
    
    public static void ClearSound()
    {
        for(int i = 0; i < SoundRoot.childCount; i++)
        {
            if (null != SoundRoot.GetChild(i))
            {
                // Disabling silences the sound at once; Unity's Destroy is deferred to the end of
                // the frame, so the child indices stay valid during the loop.
                SoundRoot.GetChild(i).gameObject.SetActive(false);
                Destroy(SoundRoot.GetChild(i).gameObject);
            }
        }
    }
}

/*
 * Plays music, ambient loops and one-shot or looping sound effects. Awake publishes the component
 * as Instance and indexes the inspector lists l_sounds and l_sounds3D by asset name, so an enum
 * value plays the clip or template whose name matches its ToString. 2D effects get a fresh
 * GameObject with its own AudioSource, while 3D ones clone a template source. Both kinds are
 * tracked in lists that Stop2D, Stop3D and the one-at-a-time Play3D prune of destroyed entries
 * before use. Effects follow User.SoundEnabled and the stored Volume, and music follows
 * User.MusicEnabled and User.IsIpodMusicPlaying.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public static SoundManager Instance = null;

    /// <summary>
    /// Names must match clip asset names exactly. PlayRandom2D relies on the order, so variants
    /// such as AMB_Thunder_01 to AMB_Thunder_03 must stay consecutive.
    /// </summary>
    public enum eSoundClip2D
    {
        //2D
        fx_combo_over,
        fx_purchase_success,
        fx_nearmiss,
        fx_police,
        fx_horn1,
        fx_horn2,
        GUI_Button_01,
        GUI_Button_02,
        GUI_Mission_Complete_01,
        GUI_PopUp,
        GUI_Progress_01,
        Game_Crash_01,
        Game_Crash_02,
        Game_whoosh,
        Game_Nearmiss_01,

        AMB_Thunder_01,
        AMB_Thunder_02,
        AMB_Thunder_03,
        GUI_Level_Up,
        GUI_Menu_Mission_Complete_01,
        siren,
        GUI_Pursuit_Level_01
    }

    public enum eSoundClip3D
    {
		//3D
        fx_motor,
    }

	public enum eAmbientType
	{
		Normal,
		Storm,
	}

	public AudioSource menuMusic;
	public AudioSource gameMusic;
	public AudioSource ambient;
	public AudioSource ambientStorm;

	Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
	public List<AudioClip> l_sounds = new List<AudioClip>();
	List<AudioSource> sources = new List<AudioSource>();

	Dictionary<string, AudioSource> sounds3D = new Dictionary<string, AudioSource>();
	public List<AudioSource> l_sounds3D = new List<AudioSource>();
	List<AudioSource> sources3D = new List<AudioSource>();

	 /// <summary>
	 /// Stored in PlayerPrefs with a default of 1 and read on every play, so a change affects only
	 /// sounds started afterwards.
	 /// </summary>
	 public float Volume
	 {
		 get { return PlayerPrefs.GetFloat("Volume",1.0f); }
		 set { PlayerPrefs.SetFloat("Volume", value); }
	 }

	public AudioClip GetSound(string name)
	{
		AudioClip snd = null;
		sounds.TryGetValue(name, out snd);

		return snd;
	}

	public AudioSource GetSound3D(string name)
	{
		AudioSource snd = null;
		sounds3D.TryGetValue(name, out snd);
		return snd;
	}

	/// <summary>
	/// Instance is assigned here, so other scripts can use it only after this Awake has run.
	/// </summary>
	void Awake()
	{
		Instance = this;
		LoadSounds();
	}
		
	void Start()
	{
		if(!User.MusicEnabled || User.IsIpodMusicPlaying)
            return;
        
        // Starts menu music when the loaded scene is the main scene and game music otherwise.
        PlayMusic(Application.loadedLevel == (int)eScene.main);
	}

	/// <summary>
	/// Plays one track and stops the other. A track already playing is left running rather than
	/// restarted.
	/// </summary>
	public void PlayMusic(bool garage = true)
	{
		if(!User.MusicEnabled || User.IsIpodMusicPlaying)
			return;

		if(garage)
		{
			if(!menuMusic.isPlaying)
			{
				menuMusic.Play();
				Debug.Log("------------- PLAY MENU MUSIC");
			}
			gameMusic.Stop();
		}
		else
		{
			if(!gameMusic.isPlaying)
				gameMusic.Play();

			menuMusic.Stop();
			Debug.Log("------------- STOP MENU MUSIC");
		}
	}

	public void StopMusic()
	{
		menuMusic.Stop();
		gameMusic.Stop();
		Debug.Log("------------- STOP MENU MUSIC");
	}

    /// <summary>
    /// Starts only the source for the requested type and leaves the other ambient source as it was.
    /// StopAmbient stops both.
    /// </summary>
    public void PlayAmbient(eAmbientType type)
    {
        switch(type)
        {
			case eAmbientType.Normal:
	            if (User.SoundEnabled)
	            {
	                if (!ambient.isPlaying)
	                    ambient.Play();
	            }
			break;
		case eAmbientType.Storm:
			if (User.SoundEnabled)
			{
				if (!ambientStorm.isPlaying)
					ambientStorm.Play();
			}
			break;
        }
    }

    public void StopAmbient()
    {
        ambient.Stop();
		ambientStorm.Stop();
    }

	/// <summary>
	/// Null entries are skipped, and when two assets share a name, the first one listed is kept and
	/// the later one is only logged.
	/// </summary>
	public void LoadSounds()
	{
		foreach (AudioClip snd in l_sounds)
		{
			if (snd != null)
			{
				if (!sounds.ContainsKey(snd.name))
					sounds.Add(snd.name, snd);
				else
					Debug.Log("Dictionary - sound already contains : " + snd.name + " key!");
			}
		}

		foreach (AudioSource snd in l_sounds3D)
		{
			if (snd != null)
			{
				if (!sounds3D.ContainsKey(snd.name))
					sounds3D.Add(snd.name, snd);
				else
					Debug.Log("Dictionary - sound already contains : " + snd.name + " key!");
			}
		}

	}

	public void Play2D(eSoundClip2D clip, int loop = 1)
	{
		Play2D(clip, loop, 1.0f);
	}

	/// <summary>
	/// Random.Range with integers excludes max, so AMB_Thunder_01 with max 3 plays one of
	/// AMB_Thunder_01, _02 or _03, and max 1 plays clip itself.
	/// </summary>
	public void PlayRandom2D(eSoundClip2D clip, int max = 1, int loop = 1)
	{
		Play2D((eSoundClip2D)((int)clip + Random.Range(0, max)), loop, 1.0f);
	}

	public AudioSource PlayRandom3D(eSoundClip3D clip, Vector3 pos, int max = 1, int loop = 1)
	{
		return Play3D((eSoundClip3D)((int)clip + Random.Range(0, max)), pos, loop);
	}

	/// <summary>
	/// When one is true and a tracked, still-existing source is already playing this clip, nothing
	/// new starts and null is returned. Otherwise the call falls through to the normal Play3D.
	/// </summary>
	public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, int loop , bool one )
	{
		if(one)
		{
			List<AudioSource> temp = new List<AudioSource>();
			foreach(AudioSource source in sources3D)
			{
				if(source != null)
					temp.Add(source);
			}
			
			sources3D = temp;

			// Tracked sources are clones of the template, so they are matched by clip.
			foreach(AudioSource source in sources3D)
			{
				if(source.clip == this.GetSound3D(clip.ToString()).clip && source.isPlaying)
				{
					return null;
				}
			}

		}
		

		return Play3D(clip,pos,loop);
	}

	/// <summary>
	/// An enum value with no loaded clip of that name plays nothing.
	/// </summary>
	public void Play2D(eSoundClip2D clip, int loop, float pitch)
	{
		AudioClip snd = null;
		snd = GetSound(clip.ToString());
		if (snd != null)
		{
			Play2D(snd, Volume, pitch, loop);
			return;
		}
	}

	/// <summary>
	/// Returns the new clone, or null when no template carries the enum's name or sound is off.
	/// </summary>
	public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, int loop = 1)
	{
		AudioSource source = null;
		source = GetSound3D(clip.ToString());
		if (source != null)
		{
			return Play3D(source, pos, Volume, loop);
		}
		return null;
	}

	public AudioSource Play3D(eSoundClip3D clip, Vector3 pos, bool dontDestroy)
	{
		AudioSource source = null;
		source = GetSound3D(clip.ToString());
		if (source != null)
		{
			return Play3D(source, pos, Volume, 1, dontDestroy);
		}
		return null;
	}

	/// <summary>
	/// Destroyed sources compare equal to null in Unity, so the list is rebuilt without them before
	/// matching. Every remaining source using the enum's clip is then stopped.
	/// </summary>
	public void Stop2D(eSoundClip2D clip)
	{
		List<AudioSource> temp = new List<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source != null)
				temp.Add(source);
		}

		sources = temp;

		foreach(AudioSource source in sources)
		{
			if(source.clip == this.GetSound(clip.ToString()))
				source.Stop();
		}
	}

	public void Stop3D(eSoundClip3D clip)
	{
		List<AudioSource> temp = new List<AudioSource>();
		foreach(AudioSource source in sources3D)
		{
			if(source != null)
				temp.Add(source);
		}
		
		sources3D = temp;
		
		foreach(AudioSource source in sources3D)
		{
			// Compares clip names because tracked sources are clones of the templates.
			if(source.clip.name == this.GetSound3D(clip.ToString()).clip.name)
				source.Stop();
		}
	}

	/// <summary>
	/// Each call creates its own child GameObject, so overlapping plays of one clip do not cut each
	/// other off. The loop argument is a play count: 1 plays once and is destroyed after one clip
	/// length, 0 loops with no timed destroy, and 3 loops and is destroyed after three lengths. A 2
	/// second clip with loop 3 is therefore removed after 6 seconds.
	/// </summary>
	public void Play2D(AudioClip clip, float volume, float pitch, int loop)
	{
		if (!User.SoundEnabled)
		{
			return;
		}		

		GameObject gostep = new GameObject("Audio: " + clip.name);
		gostep.transform.position = this.transform.position;
		gostep.transform.parent = this.transform;

		AudioSource source = gostep.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		// A spatialBlend of 0 makes the source fully 2D, so its position does not affect how it
		// sounds.
		source.spatialBlend = 0.0f;		

		source.Play();

		if(loop > 1 || loop == 0)
		{
			source.loop = true;
		}
		if(loop > 0)
		{
			Destroy(gostep, clip.length*loop);
		}
		// Tracked so Stop2D can find it. Destroyed sources leave the list only when Stop2D
		// rebuilds it.
		sources.Add(source);
	}

	/// <summary>
	/// The clone keeps the template's 3D settings, its volume scaled by volume. With dontDestroy the
	/// source is neither timed nor tracked.
	/// </summary>
	public AudioSource Play3D(AudioSource template, Vector3 pos, float volume, int loop ,bool dontDestroy = false)
	{
		if (!User.SoundEnabled)
		{
			return null;
		}
		
		if (template == null)
		{
			return null;
		}

		AudioSource source = Instantiate(template);
		source.transform.parent = this.transform;
		source.transform.position = pos;
		// The template's own volume is scaled, so a template at 0.8 with Volume 0.5 plays at 0.4.
		source.volume *= volume;

		source.Play();

		if(loop > 1 || loop == 0)
		{
			source.loop = true;
		}
		// A dontDestroy source is left for the caller to stop and destroy.
		if(!dontDestroy)
		{
			if(loop > 0)
				Destroy(source.gameObject, template.clip.length*loop);
			sources3D.Add(source);
		}
		return source;
	}
}

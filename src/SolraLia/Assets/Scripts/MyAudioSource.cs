/*
 * Wraps an AudioSource that it adds to its own GameObject. Each property calls Init when needed,
 * so it can be used before Awake runs. Play and Stop rely on Awake or an earlier property access
 * having set player.
 */
using UnityEngine;

public class MyAudioSource : MonoBehaviour
{
	AudioSource player;

	public float volume
	{
		get
		{
			if (!inited)
				Init();

			return player.volume;
		}
		set
		{
			if (!inited)
				Init();

			player.volume = value;
		}
	}

	public AudioClip clip
	{
		get
		{
			if (!inited)
				Init();

			return player.clip;
		}
		set
		{
			if (!inited)
				Init();

			player.clip = value;
		}
	}

	public bool isPlaying
	{
		get
		{
			if (!inited)
				Init();

			return player.isPlaying;
		}

		private set
		{
			
		}
	}

	public bool loop
	{
		get
		{
			if (!inited)
				Init();

			return player.loop;
		}
		set
		{
			if (!inited)
				Init();

			player.loop = value;
		}
	}

	/// <summary>
	/// Set by Init and read by every property accessor.
	/// </summary>
	bool inited = false;

	void Init()
	{
		player = gameObject.AddComponent<AudioSource>();

		inited = true;
	}

	void Awake()
	{
		Init();
	}

	public void Play()
	{
		player.Play();
	}

	public void Stop()
	{
		player.Stop();
	}
}

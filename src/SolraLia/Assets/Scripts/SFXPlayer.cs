/*
 * Plays sound effects on a pool of MyAudioSource child objects that grows when all of them are
 * busy. Off sets every player to volume zero. The volumes list keeps each player's requested
 * level, so On can put it back. The mute state is stored in PlayerPrefs under "sfxOffOn", where 1
 * means off, and Init reads it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SFXPlayer : MonoSingleton<SFXPlayer>
{
	List<MyAudioSource> players = new List<MyAudioSource>();
	int currPlayer = 0;

	bool isOn = true;

	/// <summary>
	/// Static, so Start, Init from MonoSingleton and Play run the setup only once.
	/// </summary>
	static bool inited = false;

	/// <summary>
	/// volumes[i] belongs to players[i]; AddPlayer appends to both lists together.
	/// </summary>
	List<float> volumes = new List<float>();
 
	new void Start ()
	{
		if (!inited)
			Init();
	}

	protected override void Init ()
	{
		base.Init();
		DontDestroyOnLoad(this.gameObject);

		players.Clear();
		volumes.Clear();
		AddPlayer(1);

		currPlayer = 0;

		Debug.Log("Init SFX Player " + PlayerPrefs.GetInt("sfxOffOn", 0));

		if (PlayerPrefs.GetInt("sfxOffOn", 0) == 1)
		{
			Off();
		}

		inited = true;
	}

	void AddPlayer(float volume)
	{
		GameObject obj = new GameObject("Player"+players.Count);
		obj.transform.SetParent(this.transform);
		MyAudioSource player = obj.AddComponent<MyAudioSource>();
		players.Add(player);

		volumes.Add(volume);

		if (isOn)
		{
			player.volume = volume;
		}
		else
		{
			player.volume = 0;
		}
	}

	public MyAudioSource Play(AudioClip clip, bool repeat = false, bool samePlayer = false, float volume = 1)
	{
		if (!inited)
			Init();

		// Restarts a player already holding this clip instead of starting another copy.
		if (samePlayer)
		{
			for (int i = 0; i < players.Count; i++)
			{
				if (players[i].clip == clip)
				{
					players[i].Stop();
					players[i].Play();
					if (isOn)
					{
						players[i].volume = volume;
					}
					else
					{
						players[i].volume = 0;
					}

					volumes[i] = volume;
					return players[i];
				}
			}
		}

		// Round-robin search for an idle player, starting at currPlayer. For example, with two
		// players both busy and currPlayer 1, the search tries 0, then returns to 1. It then adds
		// a third player and uses index 2.
		int tmpCurrPlayer = currPlayer;
		while (tmpCurrPlayer >= 0 && tmpCurrPlayer < players.Count && players[tmpCurrPlayer].isPlaying)
		{
			tmpCurrPlayer++;
			tmpCurrPlayer %= players.Count;

			if (tmpCurrPlayer == currPlayer)
			{
				AddPlayer(volume);
				tmpCurrPlayer = players.Count-1;
				break;
			}
		}
		// The next search begins from the last player used.
		currPlayer = tmpCurrPlayer;
		players[currPlayer].loop = repeat;
		players[currPlayer].clip = clip;
		players[currPlayer].Play();
		if (isOn)
		{
			players[currPlayer].volume = volume;
		}
		else
		{
			players[currPlayer].volume = 0;
		}
		volumes[currPlayer] = volume;

		return players[currPlayer];
	}

	public void Stop(AudioClip clip)
	{
		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].clip == clip)
			{
				players[i].Stop();
			}
		}
	}

	

	public void Off()
	{
		isOn = false;
		PlayerPrefs.SetInt("sfxOffOn", 1);

		for (int i = 0; i < players.Count; i++)
		{
			players[i].volume = 0;
		}
	}

	public void On()
	{
		isOn = true;
		PlayerPrefs.SetInt("sfxOffOn", 0);
		
		for (int i = 0; i < players.Count; i++)
		{
			players[i].volume = volumes[i];
		}
	}

	public bool Switch()
	{
		// On or Off sets isOn again and also writes the preference. The return value is the new
		// state.
		isOn = !isOn;
		if (isOn)
		{
			On();
			return true;
		}
		else
		{
			Off();
			return false;
		}
	}

	public bool IsPlaying(AudioClip clip)
	{
		// A null clip counts as not playing.
		if (clip == null)
			return false;

		for (int i = 0; i < players.Count; i++)
		{
			if (players[i].clip == clip && players[i].isPlaying)
			{
				return true;
			}
		}

		return false;
	}
}

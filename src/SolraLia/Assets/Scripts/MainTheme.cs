/*
 * Plays the mainThemes clips one after another in a loop through MusicPlayer. StartPlaying runs
 * once per run, guarded by the static startMusic flag. It plays the current clip, then Invoke
 * calls _Play after that clip's length; _Play advances and reschedules itself. Only the first
 * instance stays; later ones destroy this component in Awake.
 */
using UnityEngine;

public class MainTheme : MonoBehaviour
{
	static MainTheme inst;
	public AudioClip[] mainThemes;
	int _currentClip = 0;
	public float volume;

	static bool startMusic = true;

	void Awake () 
	{
		if (inst)
		{
			Destroy(this);
			return;
		}
		
		inst = this;
		
		DontDestroyOnLoad(this);
		
		_Init();
	}

	void Start ()
	{
	}

	public void StartPlaying()
	{
		if (!startMusic)
			return;

		startMusic = false;

		if (!MonoSingleton<MusicPlayer>.Instance().IsPlaying(mainThemes[_currentClip]))
		{
			MonoSingleton<MusicPlayer>.Instance().Play(mainThemes[_currentClip], false, true, volume);
		}

		Invoke("_Play", mainThemes[_currentClip].length);
	}

	void _Init()
	{
		_currentClip = 0;
	}

	void _Play()
	{
		if (!MonoSingleton<MusicPlayer>.Instance().IsPlaying(mainThemes[_currentClip]))
		{
			MonoSingleton<MusicPlayer>.Instance().Stop(mainThemes[_currentClip]);
		}

		// Wraps to the first clip after the last, e.g. with three clips index 2 goes to 0.
		_currentClip = _currentClip < (mainThemes.Length - 1) ? _currentClip+1 : 0;

		if (!MonoSingleton<MusicPlayer>.Instance().IsPlaying(mainThemes[_currentClip]))
		{
			MonoSingleton<MusicPlayer>.Instance().Play(mainThemes[_currentClip], false, true, volume);
		}

		
		Invoke("_Play", mainThemes[_currentClip].length);
	}
}

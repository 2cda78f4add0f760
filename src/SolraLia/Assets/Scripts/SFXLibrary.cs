/*
 * Holds shared clip references through a static instance; any later copy destroys its whole
 * GameObject.
 */
using UnityEngine;
public class SFXLibrary : MonoBehaviour
{
	public static SFXLibrary instance;
	public AudioClip mainTheme;
	public AudioClip gameOver;
	public AudioClip collect;
	public AudioClip crash;
	public AudioClip tapSFX;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
	}
}

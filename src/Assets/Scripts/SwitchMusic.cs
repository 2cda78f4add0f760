/*
 * UI toggle for music that forwards On, Off and Switch to the shared MusicPlayer and shows the
 * enabled or disabled sprite on btn by Switch's result.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchMusic : MonoBehaviour
{
	public Image btn;
	public Sprite enabledSprite;
	public Sprite disabledSprite;

	void Start ()
	{
		// Two calls leave the sprite set from the second result.
		Switch();
		Switch();
	}
	

	public void On()
	{
		MonoSingleton<MusicPlayer>.Instance().On();
	}

	public void Off()
	{
		MonoSingleton<MusicPlayer>.Instance().Off();
	}

	public void Switch()
	{
		if (MonoSingleton<MusicPlayer>.Instance().Switch())
		{
			if (btn != null)
				btn.sprite = enabledSprite;
		}
		else
		{
			if (btn != null)
				btn.sprite = disabledSprite;
		}
	}
}

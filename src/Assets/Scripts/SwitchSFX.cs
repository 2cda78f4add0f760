/*
 * UI toggle for sound effects that forwards to the shared SFXPlayer and shows the sprite matching
 * Switch's returned state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSFX : MonoBehaviour
{
	public Image btn;
	public Sprite enabledSprite;
	public Sprite disabledSprite;

	void Start ()
	{
		// Switching twice restores the starting state, but leaves the sprite in line with it.
		Switch();
		Switch();
	}
	

	public void On()
	{
		MonoSingleton<SFXPlayer>.Instance().On();
	}

	public void Off()
	{
		MonoSingleton<SFXPlayer>.Instance().Off();
	}

	public void Switch()
	{
		if (MonoSingleton<SFXPlayer>.Instance().Switch())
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

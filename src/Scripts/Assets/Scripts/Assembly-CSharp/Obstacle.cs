/*
 * Shows the obstacle's health on its label and toggles its super image to match the super flag.
 * This happens once, on the first frame after start or after each re-enable, and not on later
 * frames.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public bool infinitLifes;

	public int health = 2;

	public TextMesh lblNum;

	public bool super;

	public GameObject imgSuper;

	private bool update;

	private void Start()
	{
		this.update = true;
	}

	private void Update()
	{
		if (this.update)
		{
			if (this.lblNum != null)
			{
				this.lblNum.text = string.Empty + this.health;
			}
			if (this.super)
			{
				this.imgSuper.SetActive(true);
			}
			else
			{
				this.imgSuper.SetActive(false);
			}
			this.update = false;
		}
	}

	/// <summary>
	/// Refreshes only the label, right away, without waiting for the next frame.
	/// </summary>
	public void SetNum()
	{
		if (this.lblNum != null)
		{
			this.lblNum.text = string.Empty + this.health;
		}
	}

	private void OnEnable()
	{
		this.update = true;
	}
}

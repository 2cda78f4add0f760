/*
 * Toggles the target renderer's visibility every 0.2 seconds of frame time while enabled, and
 * leaves it visible once disabled.
 */
using UnityEngine;

public class Blink : MonoBehaviour
{
	public Renderer target;

	private float period = 0.2f;

	private float timer;

	private void Update()
	{
		this.timer += Time.deltaTime;
		if (this.timer >= this.period)
		{
			this.timer = 0f;
			this.target.enabled = !this.target.enabled;
		}
	}

	private void OnDisable()
	{
		this.target.enabled = true;
	}
}

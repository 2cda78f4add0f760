/*
 * A pickup showing its count on a TextMesh; a Zombie entering its trigger gains that many
 * segments, and the pickup is destroyed with a sound.
 */
using System;
using UnityEngine;

public class Victim : MonoBehaviour
{
	public TextMesh lblNum;

	public int num = 100;

	private void Update()
	{
		this.lblNum.text = string.Empty + this.num;
	}

	private void OnTriggerEnter(Collider other)
	{
		Zombie zombie = other.GetComponent<Zombie>();
		if (zombie != null)
		{
			zombie.AddZombie(this.num);
			UnityEngine.Object.Destroy(base.gameObject);
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.collect, false, false, 1f);
		}
	}
}

/*
 * Declares three object kinds; its start and per-frame hooks do nothing.
 */
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
	public enum ObjectType
	{
		car,
		road,
		victim
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}

/*
 * Keeps its transform at a fixed offset from target, doing nothing while target is unset.
 */
using UnityEngine;

public class ZombieCamera : MonoBehaviour
{
	public Transform target;

	public Vector3 shift;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.target == null)
		{
			return;
		}
		base.transform.position = this.target.position + this.shift;
	}

	private void LateUpdate()
	{
	}

	private void FixedUpdate()
	{
	}
}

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
		Vector3 position = this.target.position + this.shift;
		base.transform.position = position;
	}

	private void LateUpdate()
	{
	}

	private void FixedUpdate()
	{
	}
}

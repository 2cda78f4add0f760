/*
 * Each Zombie is one node of a doubly linked chain: next points toward the leader (the node whose
 * next is null) and prev toward the tail. Only the leader runs Update, moving forward at a speed
 * that grows with distance, carrying the camera and length label, firing queued jumps, then
 * calling Recalculate to pull every follower to a fixed spacing. length is the logical size of the
 * chain, while AddZombie creates at most maxIntances objects. Collision callbacks record the
 * touched obstacles and the current contact normal, which ZombieController reads to detect a crash
 * and call Die.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Zombie : MonoBehaviour
{
	public float speed;

	private float baseSpeed = 10f;

	private Rigidbody rb;

	public Zombie next;

	public Zombie prev;

	private float distanceBetween = 1.5f;

	/// <summary>
	/// Logical chain size; it can exceed the number of node objects.
	/// </summary>
	public int length;

	public GameObject bloodPrefab;

	private float immortalTimer;

	/// <summary>
	/// Derived only from immortalTimer; the setter does nothing.
	/// </summary>
	public bool immortal
	{
		get
		{
			return this.immortalTimer > 0f;
		}
		private set
		{
		}
	}

	public Renderer renderer;

	private Vector3 cameraShift = new Vector3(0f, 31f, -10f);

	private float distance;

	public GameObject lblLength;

	public bool log;

	private float prevZ;

	private Vector3 vel;

	private bool jump;

	/// <summary>
	/// World z positions at which a jump is due, oldest first.
	/// </summary>
	private List<float> jumps = new List<float>();

	/// <summary>
	/// Recent leader positions, trimmed so it never holds more than length entries.
	/// </summary>
	private List<Vector3> path = new List<Vector3>();

	/// <summary>
	/// Cap on node objects per chain, counting the leader.
	/// </summary>
	private int maxIntances = 12;

	private List<Obstacle> obstacles = new List<Obstacle>();

	public Obstacle obstacle;

	public Vector3 normal;

	private void Start()
	{
		this.rb = base.GetComponent<Rigidbody>();
		// Links the back pointer, so a chain set up in the scene only through next also gets prev.
		if (this.next != null)
		{
			this.next.prev = this;
		}
		this.prevZ = base.transform.position.z;
	}

	public void SetSkin(Material mat)
	{
		this.renderer.material = mat;
	}

	public void SetDist(float d)
	{
		this.distance = d;
	}

	private void Update()
	{
		if (ZombieGameController.state != ZombieGameController.GameState.play)
		{
			return;
		}
		// Followers return here; they are moved only by the leader's Recalculate.
		if (this.next != null)
		{
			return;
		}
		if (this.immortalTimer > 0f)
		{
			this.immortalTimer -= Time.deltaTime;
		}
		if (this.prev != null)
		{
			this.path.Add(base.transform.position);
		}
		if (this.path.Count > this.length)
		{
			this.path.RemoveAt(0);
		}
		// A jump fires once the leader is within 0.1 of the queued z, and only one per frame.
		if (this.jumps.Count > 0 && base.transform.position.z >= this.jumps[0] - 0.1f)
		{
			this.Jump();
			this.jumps.RemoveAt(0);
		}
		// Speed rises by 1 per 100 units run: distance 500 gives 10 + 5 = 15, or 25 while
		// immortal.
		this.speed = this.baseSpeed + this.distance / 100f;
		if (this.immortal)
		{
			this.speed += 10f;
		}
		if (this.jump)
		{
			this.jump = false;
		}
		base.transform.position += this.speed * Vector3.forward * Time.deltaTime;
		if (this.next == null)
		{
			Vector3 position = base.transform.position + this.cameraShift;
			position.x = -2f;
			// Mathf.Max keeps the camera from moving back in z.
			position.z = Mathf.Max(Camera.main.transform.position.z, position.z);
			Camera.main.transform.position = position;
			this.lblLength.transform.position = base.transform.position + 2f * Vector3.up + 2f * Vector3.forward;
		}
		this.Recalculate();
	}

	public void Recalculate()
	{
		Zombie zombie = this;
		if (this.log)
		{
			Debug.Log("Recalculate");
		}
		// Walks from this node to the tail. A node more than distanceBetween from the one ahead in
		// the flat XZ plane is put exactly that far along the same direction, taking the y of the
		// node ahead. A gap of 2.0 along z becomes 1.5. Vertical gaps alone never move a node.
		while (zombie.prev != null)
		{
			Vector3 position = zombie.transform.position;
			Vector3 prevPosition = zombie.prev.transform.position;
			Vector3 toPrev = prevPosition - position;
			toPrev.y = 0f;
			if (toPrev.magnitude > this.distanceBetween)
			{
				zombie.prev.transform.position = zombie.transform.position + this.distanceBetween * toPrev.normalized;
				zombie = zombie.prev;
			}
			else
			{
				zombie = zombie.prev;
			}
		}
	}

	private void LateUpdate()
	{
	}

	public void Jump()
	{
		// Only the leader has a body impulse; a follower just sets the flag.
		if (this.next == null)
		{
			this.rb.AddForce(8f * Vector3.up, ForceMode.Impulse);
		}
		else
		{
			this.jump = true;
		}
	}

	/// <summary>
	/// Recurses toward the tail so every node queues the same z.
	/// </summary>
	public void AddJumpPos(float z)
	{
		this.jumps.Add(z);
		if (this.prev != null)
		{
			this.prev.AddJumpPos(z);
		}
	}

	public Vector3 GetNextPos()
	{
		if (this.path.Count > 0)
		{
			return this.path[0];
		}
		return base.transform.position;
	}

	public bool RemovePos()
	{
		if (this.path.Count > 0)
		{
			this.path.RemoveAt(0);
			return true;
		}
		return false;
	}

	private void FixedUpdate()
	{
	}

	/// <summary>
	/// obstacles keeps every obstacle being touched; obstacle is the one whose normal is tracked,
	/// set only when none is tracked yet.
	/// </summary>
	private void OnCollisionEnter(Collision col)
	{
		Obstacle touched = col.collider.GetComponent<Obstacle>();
		if (touched != null)
		{
			if (!this.obstacles.Contains(touched))
			{
				this.obstacles.Add(touched);
			}
			if (this.obstacle == null)
			{
				this.obstacle = touched;
				this.normal = col.contacts[0].normal;
			}
		}
	}

	private void OnCollisionExit(Collision col)
	{
		Obstacle touched = col.collider.GetComponent<Obstacle>();
		if (touched != null)
		{
			if (this.obstacles.Contains(touched))
			{
				this.obstacles.Remove(touched);
			}
			// When the tracked obstacle is left, the first remaining one takes over, with a zero
			// normal until OnCollisionStay reports it.
			if (touched == this.obstacle)
			{
				this.obstacle = null;
				this.normal = Vector3.zero;
				if (this.obstacles.Count > 0)
				{
					this.obstacle = this.obstacles[0];
				}
			}
		}
	}

	private void OnCollisionStay(Collision col)
	{
		if (this.log)
		{
			Debug.Log("Stay " + col.collider);
		}
		if (this.obstacle != null && col.collider.GetComponent<Obstacle>() == this.obstacle)
		{
			this.normal = col.contacts[0].normal;
		}
	}

	/// <summary>
	/// An immortal node destroys the obstacle outright. Otherwise a finite obstacle loses one
	/// health and is destroyed at 0. If it was super, the node behind gets 10 seconds of
	/// immortality; after promotion that node is the new leader. Blood and crash sound come only
	/// when not immortal.
	/// </summary>
	public void Die()
	{
		if (this.immortal)
		{
			UnityEngine.Object.Destroy(this.obstacle.gameObject);
		}
		else if (this.obstacle != null && !this.obstacle.infinitLifes)
		{
			this.obstacle.health--;
			this.obstacle.SetNum();
			if (this.obstacle.health <= 0)
			{
				UnityEngine.Object.Destroy(this.obstacle.gameObject);
				if (this.obstacle.super && this.prev != null)
				{
					this.prev.immortalTimer = 10f;
				}
			}
		}
		if (!this.immortal)
		{
			GameObject blood = UnityEngine.Object.Instantiate<GameObject>(this.bloodPrefab);
			blood.transform.position = base.transform.position + Vector3.up;
			MonoSingleton<SFXPlayer>.Instance().Play(SFXLibrary.instance.crash, false, true, 1f);
		}
	}

	/// <summary>
	/// Starts from the leader and adds num to length. It copies the new length onto the nodes while
	/// counting them, then clones the last node until there are maxIntances nodes or newLength
	/// nodes. Example: 3 nodes, length 3, num 100 gives length 103, and 9 clones make 12 nodes.
	/// </summary>
	public void AddZombie(int num)
	{
		Zombie zombie = this;
		while (zombie.next != null)
		{
			zombie = zombie.next;
		}
		int newLength = zombie.length;
		newLength += num;
		zombie.length = newLength;
		Zombie tail = zombie;
		int i = 1;
		while (tail.prev != null)
		{
			tail.length = newLength;
			tail = tail.prev;
			i++;
		}
		while (i < this.maxIntances && i < newLength)
		{
			Zombie newTail = UnityEngine.Object.Instantiate<Zombie>(tail);
			tail.prev = newTail;
			newTail.next = tail;
			// The clone starts on the tail's spot; Recalculate spreads it out on the next leader
			// update.
			newTail.transform.position = tail.transform.position;
			newTail.length = newLength;
			tail = newTail;
			i++;
		}
	}
}

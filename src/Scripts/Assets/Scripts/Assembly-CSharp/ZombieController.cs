/*
 * Steers the leader Zombie from pointer drags, mapping horizontal screen movement to world x
 * within borders. The x range is narrowed further by newBorders, which FixedUpdate computes from
 * side sphere casts against obstacles. Update keeps the best distance, refreshes labels, blinks
 * while immortal and treats a head-on contact normal as a crash. A non-immortal crash destroys the
 * leader and promotes the next node, repointing the level generator, camera and label to it. When
 * no node is left, onGameOver fires. Resurect restores the chain with four more segments after a
 * game over.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ZombieController : MonoBehaviour
{
	public Zombie zombie;

	private Rigidbody zombiRB;

	/// <summary>
	/// x is the minimum and y the maximum world x; also the span a full-width drag covers.
	/// </summary>
	public Vector2 borders;

	private bool down;

	private Vector3 prevPos;

	private float width;

	public float upPower;

	private bool grounded;

	private bool jump;

	private float targetXPos;

	public LevelGenerator levelGenerator;

	public ZombieCamera zombieCamera;

	public GameObject zombieLengthCanvas;

	public TextMesh lblZombieLength;

	public Text lblDistance;

	public Text lblSpeed;

	public float distance;

	public UnityEvent onGameOver;

	public float startPos;

	public Blink blink;

	private int counter;

	/// <summary>
	/// Distance to the nearest obstacle on that side, or -1 when none is within range.
	/// </summary>
	public float leftObst = -1f;

	public float rightObst = -1f;

	/// <summary>
	/// Obstacle that last touched the leader; Resurect removes it so play does not resume against
	/// it.
	/// </summary>
	private Obstacle killerBlock;

	public bool log;

	/// <summary>
	/// borders narrowed by nearby side obstacles; used for clamping.
	/// </summary>
	public Vector2 newBorders;

	private void Start()
	{
		this.width = Screen.width;
		this.zombiRB = this.zombie.GetComponent<Rigidbody>();
		this.targetXPos = this.zombie.transform.position.x;
	}

	/// <summary>
	/// Die runs first, and an immortal leader survives it unchanged.
	/// </summary>
	public void Kill()
	{
		if (this.zombie == null)
		{
			return;
		}
		this.zombie.Die();
		if (this.zombie.immortal)
		{
			return;
		}
		int bodies = 1;
		Zombie zombie = this.zombie;
		// Counts the nodes and gives each follower the leader's length minus one.
		while (zombie.prev != null)
		{
			bodies++;
			zombie = zombie.prev;
			zombie.length = this.zombie.length - 1;
		}
		// When the cap kept fewer nodes than length, one clone is added at the tail so the node
		// count holds after the leader goes. Example: length 20 with 12 nodes adds a 13th, leaving
		// 12.
		if (bodies < this.zombie.length)
		{
			Zombie newTail = UnityEngine.Object.Instantiate<Zombie>(zombie);
			zombie.prev = newTail;
			newTail.next = zombie;
			newTail.transform.position = zombie.transform.position;
			newTail.length = this.zombie.length - 1;
			zombie = newTail;
		}
		Zombie prev = this.zombie.prev;
		int length = this.zombie.length;
		if (prev != null)
		{
			UnityEngine.Object.Destroy(this.zombie.gameObject);
			this.zombiRB = null;
			this.zombie = prev;
			this.zombiRB = this.zombie.GetComponent<Rigidbody>();
			this.zombie.next = null;
			this.levelGenerator.zombie = this.zombie;
			this.zombieCamera.target = this.zombie.transform;
			this.zombie.lblLength = this.zombieLengthCanvas;
			// The promoted node takes the old leader's length minus one, for example 20 becomes
			// 19.
			this.zombie.length = length - 1;
			this.NewLeader();
		}
		else
		{
			// The leader was the only node, so it is hidden rather than destroyed, which lets
			// Resurect reuse it.
			this.zombie.length = 0;
			this.zombie.gameObject.SetActive(false);
			this.zombieLengthCanvas.gameObject.SetActive(false);
			if (this.onGameOver != null)
			{
				this.onGameOver.Invoke();
			}
			Debug.LogError("Game Over");
		}
	}

	private void Update()
	{
		if (this.zombie == null)
		{
			this.zombieLengthCanvas.SetActive(false);
			return;
		}
		if (ZombieGameController.state != ZombieGameController.GameState.play)
		{
			return;
		}
		// distance only grows: it is the farthest z reached past startPos.
		float runDistance = this.zombie.transform.position.z - this.startPos;
		if (runDistance > this.distance)
		{
			this.distance = runDistance;
		}
		this.lblDistance.text = string.Empty + (int)this.distance;
		if (this.zombie != null)
		{
			this.lblSpeed.text = string.Empty + this.zombie.speed.ToString("F2");
		}
		if (this.zombie != null)
		{
			this.zombie.SetDist(this.distance);
		}
		if (!this.zombieLengthCanvas.activeSelf)
		{
			this.zombieLengthCanvas.SetActive(true);
		}
		if (this.zombie.immortal)
		{
			if (!this.blink.enabled)
			{
				this.blink.enabled = true;
			}
		}
		else if (this.blink.enabled)
		{
			this.blink.enabled = false;
		}
		if (this.zombie.obstacle != null)
		{
			this.killerBlock = this.zombie.obstacle;
			Vector3 normal = this.zombie.normal;
			float z = normal.z;
			normal.z = 0f;
			// A normal with almost no x or y and z below -0.1 points back along the run, so the
			// leader hit an obstacle face-on. (0,0,-1) kills; a side scrape such as (1,0,0) does
			// not.
			if (normal.magnitude < 0.1f && z < -0.1f)
			{
				this.zombie.Die();
				if (!this.zombie.immortal)
				{
					// Same steps as Kill.
					int bodies = 1;
					Zombie zombie = this.zombie;
					while (zombie.prev != null)
					{
						bodies++;
						zombie = zombie.prev;
						zombie.length = this.zombie.length - 1;
					}
					if (bodies < this.zombie.length)
					{
						Zombie newTail = UnityEngine.Object.Instantiate<Zombie>(zombie);
						zombie.prev = newTail;
						newTail.next = zombie;
						newTail.transform.position = zombie.transform.position;
						newTail.length = this.zombie.length - 1;
						zombie = newTail;
					}
					Zombie prev = this.zombie.prev;
					int length = this.zombie.length;
					if (prev != null)
					{
						UnityEngine.Object.Destroy(this.zombie.gameObject);
						this.zombiRB = null;
						this.zombie = prev;
						this.zombiRB = this.zombie.GetComponent<Rigidbody>();
						this.zombie.next = null;
						this.levelGenerator.zombie = this.zombie;
						this.zombieCamera.target = this.zombie.transform;
						this.zombie.lblLength = this.zombieLengthCanvas;
						this.zombie.length = length - 1;
						this.NewLeader();
					}
					else
					{
						this.zombie.length = 0;
						this.zombie.gameObject.SetActive(false);
						this.zombieLengthCanvas.gameObject.SetActive(false);
						if (this.onGameOver != null)
						{
							this.onGameOver.Invoke();
						}
						Debug.LogError("Game Over");
					}
				}
			}
		}
		// Button-down records the start, button-up releases, and in between each frame counts as a
		// drag.
		if (Input.GetMouseButtonDown(0))
		{
			this.OnPointerDown(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			this.OnPointerUp();
		}
		else if (this.down)
		{
			this.OnDrag(Input.mousePosition);
		}
		this.lblZombieLength.text = string.Empty + this.zombie.length;
		if (this.upPower > 3f && this.grounded)
		{
			this.Jump();
		}
		else
		{
			// Decays upward drag strength by 10% each frame it does not trigger a jump.
			this.upPower *= 0.9f;
		}
	}

	public void Resurect()
	{
		if (this.killerBlock != null)
		{
			// DestroyImmediate removes the blocking obstacle before play resumes this frame.
			UnityEngine.Object.DestroyImmediate(this.killerBlock.gameObject);
		}
		this.zombieLengthCanvas.gameObject.SetActive(true);
		this.zombie.gameObject.SetActive(true);
		// A hidden leader has length 0, so this gives 4.
		this.zombie.AddZombie(4);
		ZombieGameController.state = ZombieGameController.GameState.play;
	}

	private void FixedUpdate()
	{
		if (ZombieGameController.state != ZombieGameController.GameState.play)
		{
			return;
		}
		if (this.zombie == null)
		{
			return;
		}
		this.grounded = false;
		// Reset every physics step so a side with no hit reads as -1.
		this.leftObst = -1f;
		this.rightObst = -1f;
		RaycastHit raycastHit;
		// Casts a 0.4-radius sphere from 1 unit above the leader, up to 20 units, against the
		// Obstacle layer only.
		if (Physics.SphereCast(this.zombie.transform.position + Vector3.up, 0.4f, Vector3.left, out raycastHit, 20f, 1 << LayerMask.NameToLayer("Obstacle")))
		{
			this.leftObst = raycastHit.distance;
		}
		if (Physics.SphereCast(this.zombie.transform.position + Vector3.up, 0.4f, Vector3.right, out raycastHit, 20f, 1 << LayerMask.NameToLayer("Obstacle")))
		{
			this.rightObst = raycastHit.distance;
		}
		this.newBorders = this.borders;
		if (this.leftObst >= 0f)
		{
			// Keeps 0.5 clear of the obstacle: leader at x 0 with a hit 3 units left gives a
			// minimum of -2.5.
			this.newBorders.x = this.zombie.transform.position.x - this.leftObst + 0.5f;
		}
		if (this.rightObst >= 0f)
		{
			this.newBorders.y = this.zombie.transform.position.x + this.rightObst - 0.5f;
		}
	}

	public void Jump()
	{
	}

	public void OnPointerDown(Vector3 pos)
	{
		if (this.zombie == null)
		{
			return;
		}
		this.prevPos = pos;
		this.down = true;
	}

	public void OnDrag(Vector3 pos)
	{
		if (ZombieGameController.state != ZombieGameController.GameState.play)
		{
			return;
		}
		if (this.zombie == null)
		{
			return;
		}
		if (this.grounded)
		{
			// Vertical drag speed in pixels per second, scaled by 0.001, builds upPower.
			this.upPower += 0.001f * (pos - this.prevPos).y / Time.deltaTime;
		}
		float x = (pos - this.prevPos).x;
		this.prevPos = pos;
		// A drag across the whole screen moves the full borders span: borders (-4,4) on a
		// 1080-pixel screen move 1 unit per 135 pixels.
		this.targetXPos += x * (this.borders.y - this.borders.x) / this.width;
		if (this.targetXPos < this.newBorders.x)
		{
			this.targetXPos = this.newBorders.x;
		}
		if (this.targetXPos > this.newBorders.y)
		{
			this.targetXPos = this.newBorders.y;
		}
		Vector3 position = this.zombie.transform.position;
		position.x = this.targetXPos;
		this.zombie.transform.position = position;
		// Pulls followers immediately instead of waiting for the leader's next Update.
		this.zombie.Recalculate();
	}

	public void OnPointerUp()
	{
		if (this.zombie == null)
		{
			return;
		}
		// Resyncs the target to the actual x, so the next drag starts from where the leader is.
		this.targetXPos = this.zombie.transform.position.x;
		this.down = false;
	}

	/// <summary>
	/// Clamps the promoted leader's x to the current borders and gives it the run distance, so its
	/// speed carries on from the old leader's.
	/// </summary>
	public void NewLeader()
	{
		if (this.targetXPos < this.newBorders.x)
		{
			this.targetXPos = this.newBorders.x;
		}
		if (this.targetXPos > this.newBorders.y)
		{
			this.targetXPos = this.newBorders.y;
		}
		Vector3 position = this.zombie.transform.position;
		position.x = this.targetXPos;
		this.zombie.transform.position = position;
		this.zombie.SetDist(this.distance);
	}
}

/*
 * Builds an endless track ahead of the Zombie along the z axis from pooled copies of road, car,
 * edge and victim prefabs. Update calls Generate whenever less than 90 units of road remain ahead.
 * Generate lays 30-unit road pieces and, once StartGenerating has switched obstacles on, appends
 * obstacle segments: either a full row of cars (GenerateFullLine) or a mix of edges, cars and
 * victims (GenerateBlocks). It then returns objects more than 40 units behind the zombie to the
 * pool. Every placed object is tracked in generatedObjects, which LateUpdate shifts back by 10000
 * along z together with the zombie and every distance counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelGenerator : MonoBehaviour
{
	float segmentLength = 8;
	int minSegmentLength = 1;
	int maxSegmentLength = 1;
	/// <summary>
	/// Objects handed out by GetFromPool and not yet returned; LateUpdate shifts these and Generate
	/// recycles them.
	/// </summary>
	List<PooledObject> generatedObjects = new List<PooledObject>();
	public List<PooledObject> roads;
	public List<PooledObject> cars;
	public PooledObject edgePrefab;
	public PooledObject victimPrefab;
	float generatedDist = 0;
	public Zombie zombie;
	/// <summary>
	/// z of the newest obstacle row; each segment advances it by its slot count times
	/// segmentLength.
	/// </summary>
	float lastObstaclePos = 0;
	int currSegmentLength = 0;
	int numLines = 6;
	/// <summary>
	/// Lane j is centred at x = left + lineWidth*j, giving -10.5, -7, -3.5, 0, 3.5 and 7 for the
	/// six lanes; edges sit on the boundaries at an extra lineWidth/2.
	/// </summary>
	float left = -10.5f;
	float lineWidth = 3.5f;
	public int usedFromPool = 0;
	public bool generateObstacles = false;
	public ZombieController zombieController;
	bool useCars = true;
	/// <summary>
	/// Inactive objects keyed by PooledObject.id, each list used as a stack.
	/// </summary>
	Dictionary<int, List<PooledObject>> pool = new Dictionary<int, List<PooledObject>>();

	/// <summary>
	/// Pops the newest inactive instance stored under the prefab's id and reactivates it, or
	/// instantiates a new one; either way the object is added to generatedObjects, so callers never
	/// add it themselves. The lookup relies on an instance carrying the same id as its prefab, and
	/// usedFromPool counts only reuses.
	/// </summary>
	GameObject GetFromPool(PooledObject prefab)
	{
		if (pool.ContainsKey(prefab.id))
		{
			int counter = pool[prefab.id].Count;
			if (counter > 0)
			{
				PooledObject pooled = pool[prefab.id][counter-1];
				pool[prefab.id].RemoveAt(counter-1);
				pooled.gameObject.SetActive(true);
				generatedObjects.Add(pooled);

				usedFromPool++;

				return pooled.gameObject;
			}
		}

		PooledObject obj = Instantiate(prefab);


		generatedObjects.Add(obj);

		return obj.gameObject;
	}

	/// <summary>
	/// Parks the object under its id and deactivates it, but leaves it in generatedObjects, so
	/// Generate removes the entry itself after the call.
	/// </summary>
	void AddToPool(PooledObject obj)
	{
		if (!pool.ContainsKey(obj.id))
		{
			pool.Add(obj.id, new List<PooledObject>());
		}
		pool[obj.id].Add(obj);

		obj.gameObject.SetActive(false);
		obj.used = true;
	}

	/// <summary>
	/// Prewarms 20 instances per road and car prefab and 50 each of edges and victims.
	/// </summary>
	void FillPool()
	{
		for (int i = 0; i < roads.Count;i++)
		{
			for (int j = 0; j < 20; j++)
			{
				PooledObject obj = Instantiate(roads[i]);
				AddToPool(obj);
			}
		}
		for (int i = 0; i < cars.Count;i++)
		{
			for (int j = 0; j < 20; j++)
			{
				PooledObject obj = Instantiate(cars[i]);
				AddToPool(obj);
			}
		}
		for (int j = 0; j < 50; j++)
		{
			PooledObject obj = Instantiate(edgePrefab);
			AddToPool(obj);
		}
		for (int j = 0; j < 50; j++)
		{
			PooledObject obj = Instantiate(victimPrefab);
			AddToPool(obj);
		}
	}

	void Start()
	{
		// Filling the pool first lets the first Generate reuse parked instances.
		FillPool();
		Generate();
	}

	public void StartGenerating()
	{
		// The first obstacle wall goes 80 units ahead of the zombie, and the controller's start
		// position is reset so distance counts from here.
		lastObstaclePos = zombie.transform.position.z+80;
		generateObstacles = true;
		currSegmentLength = 3;
		GenerateFirstLine(lastObstaclePos);
		Generate();
		zombieController.startPos = zombie.transform.position.z;
	}

	void Update()
	{
		if (zombie == null) return;

		if (!generateObstacles)
			zombieController.startPos = zombie.transform.position.z;

		if (generatedDist - zombie.transform.position.z < 90)
		{
			Generate();
		}
	}

	void LateUpdate()
	{
		// Example: with the zombie at z 10005 it moves to 5 and generatedDist 10090 becomes 90, so
		// the gap Update checks stays the same.
		if (zombie == null) return;

		//zombie starts from 0 proccedure
		if (zombie.transform.position.z > 10000)
		{
			zombie.transform.position = zombie.transform.position - 10000*Vector3.forward;
			generatedDist -= 10000;
			lastObstaclePos -= 10000;
			zombieController.startPos -= 10000;

			for (int i = 0; i < generatedObjects.Count; i++)
			{
				generatedObjects[i].transform.position = generatedObjects[i].transform.position-10000*Vector3.forward;
			}
			
		}
	}

	public void Generate()
	{
		// Each call adds at least one road piece: with generatedDist 60, a piece is placed at z 60
		// and generatedDist becomes 90.
		float generateLimit = generatedDist+30;
		while (generatedDist < generateLimit)
		{
			//select what to generate
			GameObject road = GetFromPool(roads[Random.Range(0, roads.Count)]);

			road.SetActive(true);

			Vector3 pos = new Vector3( 0, 0.2f, generatedDist );
			road.transform.position = pos;

			generatedDist += 30;
		}

		if (!generateObstacles)
			return;

		// lastObstaclePos advances by whole segments, so the last segment may reach past
		// generateLimit. Full lines take 3 or 4 slots (24 or 32 units) and blocks take 3 to 6
		// slots (24 to 48 units).
		while (lastObstaclePos < generateLimit)
		{
			if (Random.Range(0, 100) < 40)
			{
				currSegmentLength = Random.Range(3, 5);
				lastObstaclePos += currSegmentLength*segmentLength;
				GenerateFullLine(lastObstaclePos, currSegmentLength);
			}
			else
			{
				currSegmentLength = Random.Range(3, 7);
				lastObstaclePos += currSegmentLength*segmentLength;
				GenerateBlocks(lastObstaclePos, currSegmentLength);
			}
			
		}

		//turn off useless
		for (int i = generatedObjects.Count-1; i >= 0; i--)
		{
			if (generatedObjects[i] == null)
			{
				generatedObjects.RemoveAt(i);
				continue;
			}
			if (zombie.transform.position.z - generatedObjects[i].transform.position.z > 40)
			{
				AddToPool(generatedObjects[i]);
				generatedObjects.RemoveAt(i);
			}
		}
		
	}


	/// <summary>
	/// Puts a car in each of the six lanes at placePos. Lane minusLine gets cars[0] with health
	/// from zombie.length alone, for example 2 to 5 when length is 10.
	/// </summary>
	public void GenerateFullLine(float placePos, int distLength)
	{
		int carHealth = Random.Range(Mathf.Max(1, (int)(0.3f * zombie.length)-1), (int)(0.5f * zombie.length) + 1);
		int minusLine = Random.Range(0, numLines);
		if (useCars)
		{
			int i = minusLine;
			GameObject obs = GetFromPool(cars[0]);

			obs.SetActive(true);

			Vector3 pos = new Vector3(left + lineWidth*i, 0, placePos);
			obs.transform.position = pos;

			Obstacle obstacle = obs.GetComponent<Obstacle>();
			if (obstacle != null)
			{
				obstacle.health = carHealth;
				obstacle.super = false;
			}
		}

		List<int> lines = new List<int>();
		for (int i = 0; i < numLines; i++)
		{
			lines.Add(i);
		}
		lines.Remove(minusLine);

		while (useCars && lines.Count > 0)
		{
			int i = lines[0];
			lines.RemoveAt(0);


			// Health grows with zombie length and distance travelled; every 5 points selects the
			// next car prefab, so health 7 gives (6.5)/5 = 1, clamped to the last prefab.
			int health = (int)(Random.Range(1.0f, 2.0f)*(1 + zombie.length/2 + zombie.transform.position.z / 100));
			int cIndex = (int)((health - 0.5f) / 5);
			if (cIndex > (cars.Count - 1))
				cIndex = (cars.Count - 1);

			GameObject obs = GetFromPool(cars[cIndex]);

			obs.SetActive(true);

			Vector3 pos = new Vector3(left + lineWidth * i, 0, placePos);
			obs.transform.position = pos;

			Obstacle obstacle = obs.GetComponent<Obstacle>();
			if (obstacle != null)
			{
				obstacle.health = health;
				// A 1-in-100 roll makes a super car with health 25.
				if (Random.Range(0, 100) == 2)
				{
					obstacle.super = true;
					obstacle.health = 25;
				}
				else
				{
					obstacle.super = false;
				}
			}
		}
		// The segment's remaining distLength-2 slots get one long edge on a boundary next to the
		// weak lane, then scattered edges and victims. For distLength 4, segleft is 2, so the long
		// edge spans 1 or 2 slots: length 9 or 17, z scale 0.9 or 1.7.
		int segleft = distLength-2;
		if (segleft > 0)
		{
			int skipLine = 0;

			if (minusLine == 0)
			{
				GameObject edge = GetFromPool(edgePrefab);
				edge.SetActive(true);

				int newSegmentLength = Random.Range(minSegmentLength, segleft+1);
				float length = 1+segmentLength*(newSegmentLength);
				edge.transform.localScale = new Vector3(2, 1, length/10);
				Vector3 pos = new Vector3(left+lineWidth/2+lineWidth*minusLine, 0, lastObstaclePos-segmentLength/2+0.5f);
				edge.transform.position = pos;

				skipLine = minusLine;
			}
			else if (minusLine == numLines-1)
			{
				GameObject edge = GetFromPool(edgePrefab);
				edge.SetActive(true);

				int newSegmentLength = Random.Range(minSegmentLength, segleft+1);
				float length = 1+segmentLength*(newSegmentLength);
				edge.transform.localScale = new Vector3(2, 1, length/10);
				Vector3 pos = new Vector3(left+lineWidth/2+lineWidth*(minusLine-1), 0, lastObstaclePos-segmentLength/2+0.5f);
				edge.transform.position = pos;

				skipLine = minusLine-1;
			}
			else
			{
				GameObject edge = GetFromPool(edgePrefab);
				edge.SetActive(true);

				int newSegmentLength = Random.Range(minSegmentLength, segleft+1);
				float length = 1+segmentLength*(newSegmentLength);
				edge.transform.localScale = new Vector3(2, 1, length/10);
				// Random.Range with int bounds excludes the maximum, so this picks the boundary on
				// either side of minusLine.
				int line = Random.Range(minusLine-1, minusLine+1);
				Vector3 pos = new Vector3(left+lineWidth/2+lineWidth*line, 0, lastObstaclePos-segmentLength/2+0.5f);
				edge.transform.position = pos;

				skipLine = line;
			}

			int victims = Random.Range(distLength/4, (1 + distLength/2));
			// At most 1 + distLength/2 victims per segment, for example 3 when distLength is 4.
			victims = (1 + distLength/2);

			// Row i sits at placePos - (distLength-(i+1))*segmentLength; for distLength 4 that is
			// placePos-24, -16 and -8. Boundary edges skip skipLine so the long edge is not
			// doubled.
			for (int i = 0; i < distLength-1; i++)
			{
				int chanceToSpawn = 15;
				int victimChance = 5;
				for (int j = 0; j < numLines-1; j++)
				{
					if (j == skipLine)
					{
						continue;
					}
					if (Random.Range(0,100) < chanceToSpawn)
					{
						GameObject edge = GetFromPool(edgePrefab);
						edge.SetActive(true);

						float length = 1+segmentLength;
						edge.transform.localScale = new Vector3(2, 1, length/10);
						Vector3 pos = new Vector3(left+lineWidth/2+lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength)+segmentLength/2+0.5f);
						edge.transform.position = pos;

						// The edge chance drops by 5 after a placement and rises by 5 after a
						// miss, thinning out runs within a row.
						chanceToSpawn -= 5;
					}
					else
					{
						chanceToSpawn += 5;
					}
				}

				for (int j = 0; j < numLines; j++)
				{
					if (victims > 0 && Random.Range(0f,100f) < victimChance)
					{
						victims--;
						GameObject obj = GetFromPool(victimPrefab);
						obj.GetComponent<Victim>().num = Random.Range(1,5);
						obj.SetActive(true);

						Vector3 pos = new Vector3(left+lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength));
						obj.transform.position = pos;

						victimChance -= 2;
					}
					else
					{
						victimChance += 2;
					}
				}
			}
			
		}
	}


	/// <summary>
	/// Fills distLength rows ending at placePos. The first row is always an edge row (boundary
	/// edges plus victims), which a car row follows with 70% chance; a car row is always followed
	/// by an edge row. The edge, car and victim chances carry over across the segment's rows.
	/// </summary>
	public void GenerateBlocks(float placePos, int distLength)
	{
		bool twoLines = false;

		int edgeChance = 20;
		int spawnChance = 20;
		int victimChance = 5;

		int victims = Random.Range(distLength/4, (1 + distLength/2));
		victims = (1 + distLength/2);

		for (int i = 0; i < distLength; i++)
		{
			if (twoLines)
			{
				// Only the row's first car uses this small length-based health; after each car,
				// health is recomputed with a multiplier of 1 or 2 that also scales with distance.
				int health = Random.Range(Mathf.Max(1, (int)(0.1f * zombie.length)-1), (int)(0.15f * zombie.length) + 1);
				for (int j = 0; j < numLines; j++)
				{
					if (useCars && Random.Range(0,100) < spawnChance)
					{
						int cIndex = (int)((health - 0.5f) / 5);
						if (cIndex > (cars.Count - 1))
							cIndex = (cars.Count - 1);

						GameObject obs = GetFromPool(cars[cIndex]);

						obs.SetActive(true);

						Vector3 pos = new Vector3(left + lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength));
						obs.transform.position = pos;

						Obstacle obstacle = obs.GetComponent<Obstacle>();
						if (obstacle != null)
						{
							obstacle.health = health;
						}

						health = (int)(Random.Range(1, 3)*(1 + zombie.length/2 + zombie.transform.position.z / 100));

						if (Random.Range(0, 100) == 2)
						{
							obstacle.super = true;
							obstacle.health = 25;
						}
						else
						{
							obstacle.super = false;
						}
					
						// When a lane gets no car it may get a victim instead; each chance moves
						// by 10 or 2 after every roll.
						spawnChance-=10;
					}
					else
					{
						spawnChance+=10;

						if (victims > 0 && Random.Range(0f,100f) < victimChance)
						{
							victims--;
							GameObject obj = GetFromPool(victimPrefab);
							obj.GetComponent<Victim>().num = Random.Range(1,5);
							obj.SetActive(true);

							Vector3 pos = new Vector3(left+lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength));
							obj.transform.position = pos;

							victimChance -= 2;
						}
						else
						{
							victimChance += 2;
						}
					}
				}
				twoLines = false;
			}
			else
			{
				for (int j = 0; j < numLines-1; j++)
				{
					if (Random.Range(0,100) < edgeChance)
					{
						//select what to generate
						GameObject edge = GetFromPool(edgePrefab);

						edge.SetActive(true);

						float length = 1+segmentLength;
						edge.transform.localScale = new Vector3(2, 1, length/10);
						Vector3 pos = new Vector3(left+lineWidth/2+lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength)+segmentLength/2+0.5f);
						edge.transform.position = pos;

						edgeChance -= 10;
					}
					else
					{
						edgeChance += 10;
					}
				}

				for (int j = 0; j < numLines; j++)
				{
					if (victims > 0 && Random.Range(0f,100f) < victimChance)
					{
						victims--;
						GameObject obj = GetFromPool(victimPrefab);
						obj.GetComponent<Victim>().num = Random.Range(1,5);
						obj.SetActive(true);

						Vector3 pos = new Vector3(left+lineWidth*j, 0, placePos-((distLength-(i+1))*segmentLength));
						obj.transform.position = pos;

						victimChance -= 2;
					}
					else
					{
						victimChance += 2;
					}
				}

				twoLines = (Random.Range(0,100) < 70);
			}
		}
	}

	/// <summary>
	/// Walls all six lanes with cars[0] of health 1 to 3, then places up to 3 victims 16 units
	/// before the wall; the victim chance starts at 50 and moves by 20 after each roll.
	/// </summary>
	public void GenerateFirstLine(float placePos)
	{
		for (int i = 0; useCars && i < numLines; i++)
		{
			GameObject obs = GetFromPool(cars[0]);

			obs.SetActive(true);

			Vector3 pos = new Vector3(left+lineWidth*i, 0, placePos);
			obs.transform.position = pos;

			Obstacle obstacle = obs.GetComponent<Obstacle>();
			if (obstacle != null)
			{
				obstacle.health = Random.Range(1,4);
				obstacle.super = false;
			}
		}

		float victimChance = 50;

		int victims = 3;
		for (int j = 0; j < numLines; j++)
		{
			if (victims > 0 && Random.Range(0f,100f) < victimChance)
			{
				victims--;
				GameObject obj = GetFromPool(victimPrefab);
				obj.GetComponent<Victim>().num = Random.Range(1,5);
				obj.SetActive(true);

				Vector3 pos = new Vector3(left+lineWidth*j, 0, placePos-2*segmentLength);
				obj.transform.position = pos;

				victimChance -= 20;
			}
			else
			{
				victimChance += 20;
			}
		}
	}
}

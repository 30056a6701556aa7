/*
 * Turns marker objects placed in the scene (trees, stones, bushes and three sets of animal points)
 * into plain records at startup and destroys the markers. It then splits the ground into a grid of
 * chunk groups, each two chunks wide, and hands them the shared lists. Each physics tick it checks
 * the player's position. When the player leaves a padded rectangle around the current chunk, or
 * NeedUpdate was called, Refresh marks groups as far, near or current. RemoveTree flags the
 * matching tree record as removed and destroys its object.
 */
using System.Collections.Generic;
using Survival;
using UnityEngine;

public class LocationController : MonoBehaviour
{
	/// <summary>
	/// Assigned only at the end of Awake, so it stays null until the grid exists.
	/// </summary>
	public static LocationController Instance;

	public int xCount;
	public int zCount;

	/// <summary>
	/// Each group covers 2x2 chunks, so integer division drops an odd last chunk: xCount 7 gives 3
	/// groups.
	/// </summary>
	int xGroupCount;
	int zGroupCount;

	public float chunkSize;

	LocationChunkGoup[,] chunkGroups;

	/// <summary>
	/// Padded bounds of the chunk the player is in, in world x/z. While the player stays inside
	/// them, FixedUpdate does no work.
	/// </summary>
	Vector2 playerLimitsMin;
	Vector2 playerLimitsMax;

	bool needUpdate;

	public TreesParentPrefabPair[] treesInput;
	/// <summary>
	/// The same list is passed to every chunk group, so RemoveTree's changes to its entries are
	/// seen through that shared list.
	/// </summary>
	public List<TreePRMS> trees;
	public GameObject stonePrefab;
	public Transform stonesParent;

	public ParentPrefabPair[] bushesInput;

	public Animals animalsScript;
	public AnimalController animalController;
	public List<AnimalPRMS> animals;


	void Awake()
	{
		this.trees = new List<TreePRMS>();


		for (int a = 0; a < this.treesInput.Length; a++)
		{
			Transform[] trs = new Transform[this.treesInput[a].parent.childCount];
			for (int op = 0; op < trs.Length; op++)
			{
				trs[op] = this.treesInput[a].parent.GetChild(op);
			}

			for (int b = 0; b < trs.Length; b++)
			{
				TreePRMS tree = new TreePRMS();
				// The id is the name text after its first five characters. A non-numeric remainder
				// makes int.Parse throw.
				tree.id = int.Parse(trs[b].name.Substring(5));
				// The tree type is the index of its entry in treesInput.
				tree.type = a;
				tree.removed = false;
				tree.position = trs[b].position;
				tree.rotation = trs[b].rotation;
				tree.locToWorldMatrix = trs[b].localToWorldMatrix;

				this.trees.Add(tree);

				Destroy(trs[b].gameObject);
			}

			Destroy(treesInput[a].parent.gameObject);
		}

		Transform[] trs2;

		List<StonesPRMS> stones = new List<StonesPRMS>();

		trs2 = new Transform[this.stonesParent.childCount];
		for (int op = 0; op < trs2.Length; op++)
		{
			trs2[op] = this.stonesParent.GetChild(op);
		}


		for (int b = 0; b < trs2.Length; b++)
		{
			StonesPRMS stone = new StonesPRMS();
			// Stone ids are simply the child order under stonesParent.
			stone.id = b;
			stone.position = trs2[b].position;
			stone.rotation = trs2[b].rotation;

			stones.Add(stone);

			Destroy(trs2[b].gameObject);
		}



		List<BushesPRMS> bushes = new List<BushesPRMS>();

		// Bush ids run on across all bush parents instead of restarting at zero for each type.
		int bushId = 0;

		for (int a = 0; a < this.bushesInput.Length; a++)
		{
			Transform[] trs = new Transform[this.bushesInput[a].parent.childCount];
			for (int op = 0; op < trs.Length; op++)
			{
				trs[op] = this.bushesInput[a].parent.GetChild(op);
			}

			for (int b = 0; b < trs.Length; b++)
			{
				BushesPRMS bush = new BushesPRMS();
				bush.id = bushId++;
				bush.type = a;
				bush.position = trs[b].position;
				bush.rotation = trs[b].rotation;

				bushes.Add(bush);

				Destroy(trs[b].gameObject);
			}

			Destroy(bushesInput[a].parent.gameObject);
		}



		this.animals = new List<AnimalPRMS>();

		Transform[] points = new Transform[this.animalsScript.kangaroo.parentOfPoints.childCount];
		for (int op = 0; op < points.Length; op++)
		{
			points[op] = this.animalsScript.kangaroo.parentOfPoints.GetChild(op);
		}

		for (int b = 0; b < points.Length; b++)
		{
			AnimalPRMS animal = new AnimalPRMS();
			// Animal ids are the point's name after its first seven characters.
			animal.id = int.Parse(points[b].name.Substring(7));
			animal.type = this.animalsScript.kangaroo.type;
			animal.position = points[b].position;

			this.animals.Add(animal);

			Destroy(points[b].gameObject);
		}



		points = new Transform[this.animalsScript.crocodile.parentOfPoints.childCount];
		for (int op = 0; op < points.Length; op++)
		{
			points[op] = this.animalsScript.crocodile.parentOfPoints.GetChild(op);
		}

		for (int b = 0; b < points.Length; b++)
		{
			AnimalPRMS animal = new AnimalPRMS();
			animal.id = int.Parse(points[b].name.Substring(7));
			animal.type = this.animalsScript.crocodile.type;
			animal.position = points[b].position;

			this.animals.Add(animal);

			Destroy(points[b].gameObject);
		}


		points = new Transform[this.animalsScript.aborigine.parentOfPoints.childCount];
		for (int op = 0; op < points.Length; op++)
		{
			points[op] = this.animalsScript.aborigine.parentOfPoints.GetChild(op);
		}

		for (int b = 0; b < points.Length; b++)
		{
			AnimalPRMS animal = new AnimalPRMS();
			animal.id = int.Parse(points[b].name.Substring(7));
			animal.type = this.animalsScript.aborigine.type;
			animal.position = points[b].position;

			this.animals.Add(animal);

			Destroy(points[b].gameObject);
		}


		xGroupCount = xCount / 2;
		zGroupCount = zCount / 2;

		chunkGroups = new LocationChunkGoup[xGroupCount, zGroupCount];

		for (int a = 0; a < xGroupCount; a++)
		{
			for (int b = 0; b < zGroupCount; b++)
			{

				// Example: origin (0,0), chunkSize 10, a=1, b=2 gives corners (20,40) and (40,60).
				Vector2 vec1 = new Vector2(transform.position.x, transform.position.z) + a * 2 * chunkSize * new Vector2(1, 0) + b * 2 * chunkSize * new Vector2(0, 1);
				Vector2 vec2 = new Vector2(transform.position.x, transform.position.z) + (a + 1) * 2 * chunkSize * new Vector2(1, 0) + (b + 1) * 2 * chunkSize * new Vector2(0, 1);
				chunkGroups[a, b] = new LocationChunkGoup(vec1 , vec2, a, b, this, this.trees, stones, bushes, animals);
			}
		}

		// A tiny area far from the map, so the first tick with a player anywhere else calls
		// Refresh.
		playerLimitsMin = new Vector2(-90000f, -90000f);
		playerLimitsMax = new Vector2(-80000f, -80000f);

		Instance = this;
	}

	void Start ()
	{
	}

	void FixedUpdate()
	{
		if (PlayerController.Instance != null)
		{
			Vector3 playerPos = PlayerController.Instance.transform.position;

			// The z limit is stored in the vector's y component.
			if (needUpdate || playerPos.x < playerLimitsMin.x || playerPos.z < playerLimitsMin.y || playerPos.x > playerLimitsMax.x || playerPos.z > playerLimitsMax.y)
			{
				needUpdate = false;
				Refresh(PlayerController.Instance.transform.position);
			}
		}
	}


	public void Refresh(Vector3 newPos)
	{
		// Example: origin x 0, chunkSize 10, player x 35 gives xref 1.75, so group 1. Clamping
		// maps positions outside the grid to the edge group.
		float xref = (newPos.x - transform.position.x) / (chunkSize * 2);
		float zref = (newPos.z - transform.position.z) / (chunkSize * 2);

		int xindex = Mathf.Clamp(Mathf.FloorToInt(xref), 0, xGroupCount - 1);
		int zindex = Mathf.Clamp(Mathf.FloorToInt(zref), 0, zGroupCount - 1);

		// Picks which of the group's two chunks on each axis holds the player, by comparing
		// against the group's center.
		int chunkIndexX = newPos.x > chunkGroups[xindex, zindex].center.x ? 1 : 0;
		int chunkIndexZ = newPos.z > chunkGroups[xindex, zindex].center.y ? 1 : 0;

		// The 10-unit margin lets the player move slightly past a chunk edge before another
		// Refresh happens.
		this.playerLimitsMin = this.chunkGroups[xindex, zindex].chunks[chunkIndexX, chunkIndexZ].minPosition - new Vector2(10, 10);
		this.playerLimitsMax = this.chunkGroups[xindex, zindex].chunks[chunkIndexX, chunkIndexZ].maxPosition + new Vector2(10, 10);


		LocationChunksMask mask = new LocationChunksMask(xindex, zindex, chunkIndexX, chunkIndexZ);

		for (int a = 0; a < xGroupCount; a++)
		{
			for (int b = 0; b < zGroupCount; b++)
			{
				// Only groups inside the mask's min/max index block escape SetFar. That block is
				// then handled by the loop below.
				bool isNear = (a == mask.minGroupIndex[0] || a == mask.maxGroupIndex[0]) && (b == mask.minGroupIndex[1] || b == mask.maxGroupIndex[1]);
				if (!isNear)
				{
					chunkGroups[a, b].SetFar();
				}
			}

		}

		// The mask supplies three neighbour groups. They are bounds-checked because neighbours at
		// the grid edge can have indices outside it.
		for (int i = 0; i < 3; i++)
		{


			int[] groupIndexes = mask.nearGroups[i].groupIndexes;

			if (groupIndexes[0] > -1 && groupIndexes[0] < xGroupCount && groupIndexes[1] > -1 && groupIndexes[1] < zGroupCount)
			{
				chunkGroups[groupIndexes[0], groupIndexes[1]].SetNear(mask.nearGroups[i].chunks);
			}
		}



		// SetCurrent is skipped when the group is already current, so staying in it causes no
		// repeat work.
		if (chunkGroups[mask.currentIndex[0], mask.currentIndex[1]].state != LocationChunkGoup.LocationChunkGoupState.Current)
		{
			chunkGroups[mask.currentIndex[0], mask.currentIndex[1]].SetCurrent();
		}
	}

	/// <summary>
	/// Forces a Refresh on the next FixedUpdate even if the player has not left the limits.
	/// </summary>
	public void NeedUpdate()
	{
		this.needUpdate = true;
	}

	public void RemoveTree(GameObject treeGO)
	{
		// Uses the same five-character offset as Awake. Only the first matching record is flagged,
		// and the object is destroyed even when none matches.
		int id = int.Parse(treeGO.name.Substring(5));

		foreach (TreePRMS tree in this.trees)
		{
			if (id == tree.id)
			{
				tree.removed = true;
				break;
			}
		}

		Destroy(treeGO);
	}
}

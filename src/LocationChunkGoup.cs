/*
 * Splits a rectangular area into a 2x2 grid of chunks, keeps the tree, stone, bush and animal
 * records inside it, and switches them between three levels of detail. SetCurrent spawns full
 * prefabs in all four chunks; SetNear spawns them only in chunks flagged by a 2x2 mask and draws
 * the other chunks' trees as combined meshes; SetFar removes the spawned objects and combines
 * every tree into one mesh per tree type. Animal records are only registered with the animal
 * controller and enabled or disabled. Per-chunk parent transforms mark which chunks are built.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationChunkGoup
{
	public enum LocationChunkGoupState
	{
		None,
		Current,
		Near,
		Far
	}

	public LocationChunkGoupState state;
	/// <summary>
	/// Root object of the area; every chunk parent and the far tree parent are attached under it.
	/// </summary>
	Transform tform;

	public Vector2 minPosition;
	public Vector2 maxPosition;
	public Vector2 center;
	public LocationChunk[,] chunks;
	public LocationController location;
	/// <summary>
	/// Parent of the combined far tree meshes, one child per tree type; replaced each time they are
	/// rebuilt.
	/// </summary>
	Transform farTreesParent;
	/// <summary>
	/// The tree, stone and bush entries are the same objects as in the input lists, so later
	/// changes such as a tree's removed flag are seen through both.
	/// </summary>
	public List<TreePRMS> trees;
	public List<StonesPRMS> stones;
	public List<BushesPRMS> bushes;
	public List<Survival.AnimalPRMS> animals;

	// Use this for initialization
	public LocationChunkGoup (Vector2 _minPosition, Vector2 _maxPosition, int xIndex, int zIndex, LocationController _location, List<TreePRMS> readedTrees, List<StonesPRMS> readedStones, List<BushesPRMS> readedBushes, List<Survival.AnimalPRMS> readedAnimals) 
	{
		// Starting at None means the first SetCurrent or SetFar never takes its early return.
		state = LocationChunkGoupState.None;
		minPosition = _minPosition;
		maxPosition = _maxPosition;
		// Midpoint of the bounds, e.g. min (0,0) and max (100,200) give (50,100); it also splits
		// trees into chunks in SetNearTrees.
		center = Vector2.Lerp(minPosition, maxPosition, 0.5f);
		// The root is named from two-digit indices, e.g. 3 and 12 give __Location_03_12, and sits
		// at the center at height 0; Vector2.y stands for world z throughout.
		tform = (new GameObject ("__Location_" + xIndex.ToString ("D2") + "_" + zIndex.ToString ("D2"))).transform;
		tform.position = new Vector3 (center.x, 0, center.y);
		tform.rotation = Quaternion.Euler (0, 0, 0);
		chunks = new LocationChunk[2, 2];
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				// Chunk [i, j] covers the i-th half in x and the j-th half in z; with bounds (0,0)
				// to (100,100), chunk [1,0] spans (50,0) to (100,50).
				Vector2 minPos = minPosition + Vector2.Scale (maxPosition - minPosition, new Vector2 (i * 0.5f, j * 0.5f));
				Vector2 maxPos = minPosition + Vector2.Scale (maxPosition - minPosition, new Vector2 ((i + 1) * 0.5f, (j+ 1) * 0.5f));
				chunks [i, j] = new LocationChunk (minPos, maxPos, tform);
			}
		}
		location = _location;

		trees = new List<TreePRMS> ();
		foreach (TreePRMS t in readedTrees) 
		{
			// Half-open bounds: a point exactly on minPosition is kept and one exactly on
			// maxPosition is not; every chunk test below uses the same rule.
			if (t.position.x >= minPosition.x && t.position.x < maxPosition.x && t.position.z >= minPosition.y && t.position.z < maxPosition.y) 
			{
				trees.Add (t);
			}
		}

		stones = new List<StonesPRMS> ();
		foreach (StonesPRMS t in readedStones) {
			if (t.position.x >= minPosition.x && t.position.x < maxPosition.x && t.position.z >= minPosition.y && t.position.z < maxPosition.y) 
			{
				stones.Add (t);
			}
		}

		bushes = new List<BushesPRMS> ();
		foreach (BushesPRMS t in readedBushes) 
		{
			if (t.position.x >= minPosition.x && t.position.x < maxPosition.x && t.position.z >= minPosition.y && t.position.z < maxPosition.y) 
			{
				bushes.Add (t);
			}
		}

		animals = new List<Survival.AnimalPRMS> ();
		foreach (Survival.AnimalPRMS t in readedAnimals) 
		{
			if (t.position.x >= minPosition.x && t.position.x < maxPosition.x && t.position.z >= minPosition.y && t.position.z < maxPosition.y) 
			{
				animals.Add (t);
			}
		}
	}

	/// <summary>
	/// Brings all four chunks to full detail: removes the combined far trees, builds any missing
	/// chunk parent and enables every animal of a known type.
	/// </summary>
	public void SetCurrent()
	{
		// Repeated calls return here, so nothing is respawned or registered again.
		if (state == LocationChunkGoupState.Current) 
		{
			return;
		}
		state = LocationChunkGoupState.Current;
		SetCurrentTrees ();
		SetCurrentStones ();
		SetCurrentBushes ();
		SetCurrentAnimals ();
	}

	/// <summary>
	/// Runs even when already Near, since the mask can differ between calls; the tree step decides
	/// for itself whether the combined meshes must be rebuilt.
	/// </summary>
	public void SetNear(bool[,] chunkMask)
	{
		state = LocationChunkGoupState.Near;
		SetNearTrees (chunkMask);
		SetNearStones (chunkMask);
		SetNearBushes (chunkMask);
		SetNearAnimals (chunkMask);
	}

	/// <summary>
	/// Returns early when already Far; otherwise destroys every chunk parent and rebuilds the
	/// combined trees of the whole area.
	/// </summary>
	public void SetFar()
	{
		if (state == LocationChunkGoupState.Far) 
		{
			return;
		}
		state = LocationChunkGoupState.Far;
		SetFarTrees ();
		SetFarStones ();
		SetFarBushes ();
		SetFarAnimals ();
	}

	/// <summary>
	/// For each animal of a known type, looks up its id in the matching controller list: a found
	/// entry is reused, otherwise a new pair wrapping this record is added, so calling again does
	/// not add a second entry for an id already listed.
	/// </summary>
	void SetCurrentAnimals()
	{
		foreach (Survival.AnimalPRMS curData in animals) 
		{
			List<Survival.AnimalPair> instances = null;
			// Types not listed here leave instances null, and such animals are skipped.
			switch (curData.type) 
			{
			case Survival.Animals.AnimalType.Kangaroo:
				{
					instances = location.animalController.kangarooData.animalInstances;
					break;
				}
			case Survival.Animals.AnimalType.Crocodile:
				{
					instances = location.animalController.crocodileData.animalInstances;
					break;
				}
			case Survival.Animals.AnimalType.Aborigine:
				{
					instances = location.animalController.aborigineData.animalInstances;
					break;
				}
			}

			if (instances != null) 
			{
				bool animalFound = false;

				foreach (Survival.AnimalPair pair in instances) 
				{
					if (pair.parameters.id == curData.id) 
					{
						animalFound = true;
						curData.enabled = true;
						break;
					}
				}

				if (!animalFound) 
				{
					Survival.AnimalPair pair = new Survival.AnimalPair ();
					pair.parameters = curData;
					curData.enabled = true;
					instances.Add (pair);
				}

			}
		} 
	}

	/// <summary>
	/// Applies the mask per chunk: animals inside a flagged chunk are found or registered as in
	/// SetCurrentAnimals and enabled, while those inside an unflagged chunk only get their flag
	/// cleared and stay in the controller lists.
	/// </summary>
	void SetNearAnimals(bool[,] chunkMask)
	{
		for (int i = 0; i < 2; i++) 
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunkMask [i, j]) {
					foreach (Survival.AnimalPRMS curData in animals) 
					{
						if (curData.position.x >= chunks [i, j].minPosition.x
						   && curData.position.x < chunks [i, j].maxPosition.x
						   && curData.position.z >= chunks [i, j].minPosition.y
						   && curData.position.z < chunks [i, j].maxPosition.y) 
						{

							List<Survival.AnimalPair> instances = null;
							switch (curData.type) 
							{
							case Survival.Animals.AnimalType.Kangaroo:
								{
									instances = location.animalController.kangarooData.animalInstances;
									break;
								}
							case Survival.Animals.AnimalType.Crocodile:
								{
									instances = location.animalController.crocodileData.animalInstances;
									break;
								}
							case Survival.Animals.AnimalType.Aborigine:
								{
									instances = location.animalController.aborigineData.animalInstances;
									break;
								}
							}

							if (instances != null) 
							{
								bool animalFound = false;

								foreach (Survival.AnimalPair pair in instances) 
								{
									if (pair.parameters.id == curData.id) 
									{
										animalFound = true;
										curData.enabled = true;
										break;
									}
								}

								if (!animalFound) 
								{
									Survival.AnimalPair pair = new Survival.AnimalPair ();
									pair.parameters = curData;
									curData.enabled = true;
									instances.Add (pair);
								}

							}
						}
					}
				} 
				else 
				{
					foreach (Survival.AnimalPRMS curData in animals) 
					{
						if (curData.position.x >= chunks [i, j].minPosition.x
						    && curData.position.x < chunks [i, j].maxPosition.x
						    && curData.position.z >= chunks [i, j].minPosition.y
							&& curData.position.z < chunks [i, j].maxPosition.y) 
						{
							curData.enabled = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only clears flags; the pairs added earlier stay in the controller lists.
	/// </summary>
	void SetFarAnimals()
	{
		foreach (Survival.AnimalPRMS curData in animals) 
		{
			curData.enabled = false;
		}
	}

	/// <summary>
	/// Builds stone objects for every chunk that has no parent yet; chunks already built keep their
	/// objects.
	/// </summary>
	void SetCurrentStones()
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].stonesParent == null) {
					// The parent sits at the area center, but each stone is created at its world
					// pose first and keeps it when parented, since setting Transform.parent
					// preserves world position.
					chunks [i, j].stonesParent = (new GameObject ("NearStones_" + i + "_" + j)).transform;
					chunks [i, j].stonesParent.position = new Vector3 (center.x, 0, center.y);
					chunks [i, j].stonesParent.rotation = Quaternion.Euler (0, 0, 0);
					chunks [i, j].stonesParent.parent = tform;
					foreach (StonesPRMS t in stones) {
						if (t.position.x >= chunks [i, j].minPosition.x
							&& t.position.x < chunks [i, j].maxPosition.x
							&& t.position.z >= chunks [i, j].minPosition.y
							&& t.position.z < chunks [i, j].maxPosition.y) {
							GameObject tobj = MonoBehaviour.Instantiate (location.stonePrefab, t.position, t.rotation);
							tobj.name = "Stone_" + t.id.ToString ();
							tobj.transform.parent = chunks [i, j].stonesParent;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Flagged chunks are built as in SetCurrentStones when missing; an unflagged chunk's parent is
	/// destroyed together with every stone under it.
	/// </summary>
	void SetNearStones(bool[,] chunkMask)
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunkMask [i, j]) {
					if (chunks [i, j].stonesParent == null) {
						chunks [i, j].stonesParent = (new GameObject ("NearStones_" + i + "_" + j)).transform;
						chunks [i, j].stonesParent.position = new Vector3 (center.x, 0, center.y);
						chunks [i, j].stonesParent.rotation = Quaternion.Euler (0, 0, 0);
						chunks [i, j].stonesParent.parent = tform;
						foreach (StonesPRMS t in stones) {
							if (t.position.x >= chunks [i, j].minPosition.x
							   && t.position.x < chunks [i, j].maxPosition.x
							   && t.position.z >= chunks [i, j].minPosition.y
							   && t.position.z < chunks [i, j].maxPosition.y) {
								GameObject tobj = MonoBehaviour.Instantiate (location.stonePrefab, t.position, t.rotation);
								tobj.name = "Stone_" + t.id.ToString ();
								tobj.transform.parent = chunks [i, j].stonesParent;
							}
						}
					}
				} else {
					if (chunks [i, j].stonesParent != null) {
						MonoBehaviour.Destroy (chunks [i, j].stonesParent.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys every chunk's stone parent; the stone records themselves stay in the list.
	/// </summary>
	void SetFarStones()
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].stonesParent != null) {
					MonoBehaviour.Destroy (chunks [i, j].stonesParent.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Same per-chunk build as SetCurrentStones, except the prefab comes from bushesInput by the
	/// record's type, so type must be a valid index there.
	/// </summary>
	void SetCurrentBushes()
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].bushesParent == null) {
					chunks [i, j].bushesParent = (new GameObject ("NearBushes_" + i + "_" + j)).transform;
					chunks [i, j].bushesParent.position = new Vector3 (center.x, 0, center.y);
					chunks [i, j].bushesParent.rotation = Quaternion.Euler (0, 0, 0);
					chunks [i, j].bushesParent.parent = tform;
					foreach (BushesPRMS t in bushes) {
						if (t.position.x >= chunks [i, j].minPosition.x
							&& t.position.x < chunks [i, j].maxPosition.x
							&& t.position.z >= chunks [i, j].minPosition.y
							&& t.position.z < chunks [i, j].maxPosition.y) {
							GameObject tobj = MonoBehaviour.Instantiate (location.bushesInput [t.type].prefab, t.position, t.rotation);
							// Scale is forced to one whatever the prefab's own scale is.
							tobj.transform.localScale = Vector3.one;
							tobj.name = "Bush_" + t.id.ToString ();
							tobj.transform.parent = chunks [i, j].bushesParent;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Flagged chunks get bushes if missing; unflagged chunks lose their bush parent and everything
	/// under it.
	/// </summary>
	void SetNearBushes(bool[,] chunkMask)
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunkMask [i, j]) {
					if (chunks [i, j].bushesParent == null) {
						chunks [i, j].bushesParent = (new GameObject ("NearBushes_" + i + "_" + j)).transform;
						chunks [i, j].bushesParent.position = new Vector3 (center.x, 0, center.y);
						chunks [i, j].bushesParent.rotation = Quaternion.Euler (0, 0, 0);
						chunks [i, j].bushesParent.parent = tform;
						foreach (BushesPRMS t in bushes) {
							if (t.position.x >= chunks [i, j].minPosition.x
							   && t.position.x < chunks [i, j].maxPosition.x
							   && t.position.z >= chunks [i, j].minPosition.y
							   && t.position.z < chunks [i, j].maxPosition.y) {
								GameObject tobj = MonoBehaviour.Instantiate (location.bushesInput [t.type].prefab, t.position, t.rotation);
							    tobj.transform.localScale = Vector3.one;
								tobj.name = "Bush_" + t.id.ToString ();
								tobj.transform.parent = chunks [i, j].bushesParent;
							}
						}
					}
				} else {
					if (chunks [i, j].bushesParent != null) {
						MonoBehaviour.Destroy (chunks [i, j].bushesParent.gameObject);
					}
				}
			}
		}
	}

	void SetFarBushes()
	{
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].bushesParent != null) {
					MonoBehaviour.Destroy (chunks [i, j].bushesParent.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Full-detail trees: drops the combined far meshes, then spawns the type's prefab for each
	/// tree not marked removed in every chunk that has no parent yet.
	/// </summary>
	void SetCurrentTrees()
	{
		if (farTreesParent != null) 
		{
			// The combined meshes are not freed with their objects.
			foreach (MeshFilter f in farTreesParent.gameObject.GetComponentsInChildren<MeshFilter> ()) MonoBehaviour.Destroy (f.sharedMesh);
			MonoBehaviour.Destroy (farTreesParent.gameObject);
		}
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].treesParent == null) 
				{
					chunks [i, j].treesParent = (new GameObject ("NearTrees_" + i + "_" + j)).transform;
					chunks [i, j].treesParent.position = new Vector3 (center.x, 0, center.y);
					chunks [i, j].treesParent.rotation = Quaternion.Euler (0, 0, 0);
					chunks [i, j].treesParent.parent = tform;
					foreach (TreePRMS t in trees) 
					{
						// Removed trees are skipped here but still take a slot in the combined far
						// meshes.
						if (!t.removed) {
							if (t.position.x >= chunks [i, j].minPosition.x
							    && t.position.x < chunks [i, j].maxPosition.x
							    && t.position.z >= chunks [i, j].minPosition.y
							    && t.position.z < chunks [i, j].maxPosition.y) 
							{
								// type indexes treesInput, whose length also sets how many far
								// meshes are built.
								GameObject tobj = MonoBehaviour.Instantiate (location.treesInput [t.type].prefab, t.position, t.rotation);
								tobj.name = "Tree_" + t.id.ToString ();
								tobj.transform.parent = chunks [i, j].treesParent;
							}
						}
					}
				} 
			}
		}
	}

	/// <summary>
	/// Updates flagged chunks like SetCurrentTrees and destroys unflagged ones, then rebuilds the
	/// combined far trees from the unflagged chunks when something changed.
	/// </summary>
	void SetNearTrees(bool[,] chunkMask)
	{
		// needUpdateFarTrees stays true only while no chunk parent is built or destroyed;
		// needBuildFarTrees turns true when any chunk is unflagged.
		bool needUpdateFarTrees = true;
		bool needBuildFarTrees = false;
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunkMask [i, j]) {
					if (chunks [i, j].treesParent == null) 
					{
						needUpdateFarTrees = false;

						chunks [i, j].treesParent = (new GameObject ("NearTrees_" + i + "_" + j)).transform;
						chunks [i, j].treesParent.position = new Vector3 (center.x, 0, center.y);
						chunks [i, j].treesParent.rotation = Quaternion.Euler (0, 0, 0);
						chunks [i, j].treesParent.parent = tform;
						foreach (TreePRMS t in trees) 
						{
							if (!t.removed) 
							{
								if (t.position.x >= chunks [i, j].minPosition.x
								    && t.position.x < chunks [i, j].maxPosition.x
								    && t.position.z >= chunks [i, j].minPosition.y
								    && t.position.z < chunks [i, j].maxPosition.y) 
								{
									GameObject tobj = MonoBehaviour.Instantiate (location.treesInput [t.type].prefab, t.position, t.rotation);
									tobj.name = "Tree_" + t.id.ToString ();
									tobj.transform.parent = chunks [i, j].treesParent;
								}
							}
						}
					} 
				} 
				else 
				{
					needBuildFarTrees = true;
					if (chunks [i, j].treesParent != null) 
					{
						needUpdateFarTrees = false;
						MonoBehaviour.Destroy (chunks [i, j].treesParent.gameObject);
					} 
				}
			}
		}

		// No rebuild when nothing changed and a far parent exists exactly when some chunk is
		// unflagged. E.g. the same mask as last call with its chunks already built keeps both
		// flags true and the far parent present, so the meshes stay; newly flagging chunk [1,0]
		// builds it, clears the flag and rebuilds from the remaining unflagged chunks.
		needUpdateFarTrees = needUpdateFarTrees && (needBuildFarTrees == (farTreesParent != null));
		if (!needUpdateFarTrees) 
		{
			if (farTreesParent != null) 
			{
				foreach (MeshFilter f in farTreesParent.gameObject.GetComponentsInChildren<MeshFilter> ()) MonoBehaviour.Destroy (f.sharedMesh);
				MonoBehaviour.Destroy (farTreesParent.gameObject);
			}
			farTreesParent = (new GameObject ("FarTrees")).transform;
			farTreesParent.position = new Vector3 (0, 0, 0);
			farTreesParent.rotation = Quaternion.Euler (0, 0, 0);
			farTreesParent.parent = tform;

			// A temporary copy of each type's far prefab supplies the mesh and material and is
			// destroyed once its type is combined.
			GameObject[] treesFarPrefab = new GameObject[location.treesInput.Length];
			Transform[] curTreeParent = new Transform[location.treesInput.Length];
			// One list per tree type, indexed by the record's type.
			TreePRMSList[] curTreeList = new TreePRMSList[treesFarPrefab.Length];
			for (int i = 0; i < treesFarPrefab.Length; i++) 
			{
				treesFarPrefab [i] = MonoBehaviour.Instantiate<GameObject> (location.treesInput [i].farPrefab);
				curTreeList [i] = new TreePRMSList ();
				curTreeParent [i] = (new GameObject ("FarTrees")).transform;
				curTreeParent [i].position = new Vector3 (0, 0, 0);
				curTreeParent [i].rotation = Quaternion.Euler (0, 0, 0);
				curTreeParent [i].parent = farTreesParent;
			}
			foreach (TreePRMS t in trees) 
			{
				// Quadrant from the center, matching the chunk bounds: in an area from (0,0) to
				// (100,100), a tree at x 70, z 20 gives chunk [1,0]; a tree exactly on the center
				// goes to index 1.
				int xIndex = t.position.x < center.x ? 0 : 1;
				int yIndex = t.position.z < center.y ? 0 : 1;
				// Only trees in unflagged chunks go into the far meshes; removed ones are kept
				// here too.
				if (!chunkMask [xIndex, yIndex]) 
				{
					curTreeList [t.type].list.Add (t);
				}
			}
			for (int i = 0; i < treesFarPrefab.Length; i++) 
			{
				CombineInstance[] mc = new CombineInstance[curTreeList[i].list.Count];
				Material mat = treesFarPrefab [i].GetComponent<MeshRenderer> ().sharedMaterial;
				Mesh mesh = treesFarPrefab [i].GetComponent<MeshFilter> ().sharedMesh;
				for (int j = 0; j < curTreeList[i].list.Count; j++) 
				{
					// Removed trees get a null mesh instead of being dropped from the array.
					mc [j].mesh = curTreeList[i].list[j].removed ? null : mesh;
					// The far parents stay at the world origin with no rotation, so each tree's
					// local-to-world matrix places its copy where the tree stands.
					mc [j].transform = curTreeList[i].list[j].locToWorldMatrix;
				}
				MeshFilter filter = curTreeParent[i].gameObject.AddComponent( typeof( MeshFilter ) ) as MeshFilter;
				// A new mesh receives the combined geometry, so the prefab's own mesh is left
				// unchanged.
				filter.mesh = new Mesh();
				filter.sharedMesh.CombineMeshes( mc );
				MeshRenderer renderer = curTreeParent[i].gameObject.AddComponent( typeof( MeshRenderer ) ) as MeshRenderer;
				// Far trees neither cast nor receive shadows.
				renderer.receiveShadows = false;
				renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				renderer.material = mat;
				MonoBehaviour.Destroy (treesFarPrefab [i]);
			}
		}
	}

	/// <summary>
	/// Wraps a list so an array of per-type lists can be allocated and each entry filled.
	/// </summary>
	public class TreePRMSList
	{
		public List<TreePRMS> list;
		public TreePRMSList()
		{
			list = new List<TreePRMS> ();
		}
	}

	/// <summary>
	/// Lowest detail: removes the combined meshes and all chunk trees, then combines every tree of
	/// the area, whatever its chunk, into one mesh per tree type.
	/// </summary>
	void SetFarTrees()
	{
		if (farTreesParent != null) 
		{
			// The combined meshes are not freed with their objects.
			foreach (MeshFilter f in farTreesParent.gameObject.GetComponentsInChildren<MeshFilter> ()) MonoBehaviour.Destroy (f.sharedMesh);
			MonoBehaviour.Destroy (farTreesParent.gameObject);
		}
		for(int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++) 
			{
				if (chunks [i, j].treesParent != null) 
				{
					MonoBehaviour.Destroy (chunks [i, j].treesParent.gameObject);
				}
			}
		}

		farTreesParent = (new GameObject ("FarTrees")).transform;
		farTreesParent.position = new Vector3 (0, 0, 0);
		farTreesParent.rotation = Quaternion.Euler (0, 0, 0);
		farTreesParent.parent = tform;

		GameObject[] treesFarPrefab = new GameObject[location.treesInput.Length];
		Transform[] curTreeParent = new Transform[location.treesInput.Length];
		for (int i = 0; i < treesFarPrefab.Length; i++) 
		{
			treesFarPrefab [i] = MonoBehaviour.Instantiate<GameObject> (location.treesInput [i].farPrefab);
			curTreeParent [i] = (new GameObject ("FarTrees")).transform;
			curTreeParent [i].position = new Vector3 (0, 0, 0);
			curTreeParent [i].rotation = Quaternion.Euler (0, 0, 0);
			curTreeParent [i].parent = farTreesParent;
		}
		for (int i = 0; i < treesFarPrefab.Length; i++) 
		{
			Material mat = treesFarPrefab [i].GetComponent<MeshRenderer> ().sharedMaterial;
			Mesh mesh = treesFarPrefab [i].GetComponent<MeshFilter> ().sharedMesh;

			List<TreePRMS> curTrees = new List<TreePRMS> ();
			for (int j = 0; j < trees.Count; j++) 
			{
				// Collects this type's trees; the whole list is scanned once per type.
				if (trees [j].type != i) 
				{
					continue; 
				}
				curTrees.Add (trees[j]);
			}

			// A type with no trees keeps an empty child with no mesh or renderer.
			if (curTrees.Count > 0) 
			{
				CombineInstance[] mc = new CombineInstance[curTrees.Count];
				for (int j = 0; j < curTrees.Count; j++) 
				{
					mc [j].mesh = curTrees [j].removed ? null : mesh;
					mc [j].transform = curTrees [j].locToWorldMatrix;
				}
				MeshFilter filter = curTreeParent[i].gameObject.AddComponent( typeof( MeshFilter ) ) as MeshFilter;
				filter.mesh = new Mesh();
				filter.sharedMesh.CombineMeshes( mc );
				MeshRenderer renderer = curTreeParent[i].gameObject.AddComponent( typeof( MeshRenderer ) ) as MeshRenderer;
				renderer.receiveShadows = false;
				renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				renderer.material = mat;
			}
			// The temporary prefab copy is destroyed for every type, whether or not any trees used
			// it.
			MonoBehaviour.Destroy (treesFarPrefab [i]);
		}
	}
}

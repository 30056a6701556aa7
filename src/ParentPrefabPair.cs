/*
 * Inspector-editable pairings of a parent transform with a prefab; the tree version adds a far
 * prefab.
 */
using UnityEngine;

[System.Serializable]
public class ParentPrefabPair
{
	public Transform parent;
	public GameObject prefab;
}

[System.Serializable]
public class TreesParentPrefabPair
{
	public Transform parent;
	public GameObject prefab;
	public GameObject farPrefab;
}

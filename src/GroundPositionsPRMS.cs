/*
 * Plain records for placed trees, stones and bushes, each an id with a world position and
 * rotation.
 */
using UnityEngine;

public class TreePRMS 
{
	public int id;
	public int type;
	public bool removed;

	public Vector3 position;
	public Quaternion rotation;
	/// <summary>
	/// Copied per tree into the combined far meshes.
	/// </summary>
	public Matrix4x4 locToWorldMatrix;
}

public class StonesPRMS 
{
	public int id;

	public Vector3 position;
	public Quaternion rotation;
}

public class BushesPRMS 
{
	public int id;
	public int type;

	public Vector3 position;
	public Quaternion rotation;
}

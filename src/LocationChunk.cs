/*
 * Holds the bounds of one quarter of a chunk group and the scene parents for the trees, stones and
 * bushes spawned there.
 */
using UnityEngine;

public class LocationChunk
{
	public Vector2 minPosition;
	public Vector2 maxPosition;
	public Transform treesParent;
	public Transform stonesParent;
	public Transform bushesParent;

	public LocationChunk(Vector2 _minPosition, Vector2 _maxPosition, Transform tform)
	{
		minPosition = _minPosition;
		maxPosition = _maxPosition;
	}
}

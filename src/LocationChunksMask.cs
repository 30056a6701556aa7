/*
 * From the current group index and the chunk given within it, works out the three neighbouring
 * groups touching that chunk and which of their quarters lie next to it. nearGroups[0] is the
 * neighbour in x, [1] the one in z and [2] the diagonal one; the min and max group indexes bound
 * the resulting 2x2 block of groups.
 */
using UnityEngine;

public class LocationChunksMask
{
	public class LocationNearGroupMask
	{
		public int[] groupIndexes;
		public bool[,] chunks;
	}

	public int[] currentIndex;
	public int[] minGroupIndex;
	public int[] maxGroupIndex;
	public LocationNearGroupMask[] nearGroups;

	public LocationChunksMask(int groupIndexX, int groupIndexZ, int chunkIndexX, int chunkIndexZ)
	{
		currentIndex = new int[]{ groupIndexX, groupIndexZ };
		nearGroups = new LocationNearGroupMask[3];
		nearGroups [0] = new LocationNearGroupMask ();
		// A chunk index above 0 means the upper half, so the x neighbour is the next group:
		// chunkIndexX 1 gives group X+1 with its low-x column [0,*] flagged, chunkIndexX 0 gives
		// group X-1 with column [1,*] flagged.
		nearGroups [0].groupIndexes = new int[]{ groupIndexX + (chunkIndexX > 0 ? 1 : -1), groupIndexZ }; 
		nearGroups [0].chunks = new bool[2, 2];
		nearGroups [0].chunks [0, 0] = nearGroups [0].chunks [0, 1] = chunkIndexX > 0;
		nearGroups [0].chunks [1, 0] = nearGroups [0].chunks [1, 1] = !(chunkIndexX > 0);
		nearGroups [1] = new LocationNearGroupMask ();
		nearGroups [1].groupIndexes = new int[]{ groupIndexX, groupIndexZ + (chunkIndexZ > 0 ? 1 : -1) }; 
		nearGroups [1].chunks = new bool[2, 2];
		nearGroups [1].chunks [0, 0] = nearGroups [1].chunks [1, 0] = chunkIndexZ > 0;
		nearGroups [1].chunks [0, 1] = nearGroups [1].chunks [1, 1] = !(chunkIndexZ > 0);
		nearGroups [2] = new LocationNearGroupMask ();
		nearGroups [2].groupIndexes = new int[]{ nearGroups [0].groupIndexes [0], nearGroups [1].groupIndexes [1] }; 
		nearGroups [2].chunks = new bool[2, 2];
		// The diagonal group has one flagged quarter, the corner facing the current chunk; e.g.
		// both indexes 1 flag [0,0] of group (X+1, Z+1).
		nearGroups [2].chunks [0, 0] = chunkIndexX > 0 && chunkIndexZ > 0;
		nearGroups [2].chunks [0, 1] = chunkIndexX > 0 && !(chunkIndexZ > 0);
		nearGroups [2].chunks [1, 0] = !(chunkIndexX > 0) && chunkIndexZ > 0;
		nearGroups [2].chunks [1, 1] = !(chunkIndexX > 0) && !(chunkIndexZ > 0);
		minGroupIndex = new int[]{ Mathf.Min(groupIndexX, nearGroups [0].groupIndexes[0]), Mathf.Min(groupIndexZ, nearGroups [1].groupIndexes[1]) };
		maxGroupIndex = new int[]{ Mathf.Max(groupIndexX, nearGroups [0].groupIndexes[0]), Mathf.Max(groupIndexZ, nearGroups [1].groupIndexes[1]) };
	}
}

/*
 * Static isometric helpers: mapping directions to axes and projecting grid points to 2:1 screen
 * coordinates.
 */
using UnityEngine;

public class Isometric {

	public static Vector3 vectorToIsoDirection(IsoDirection dir)
	{
		switch (dir)
		{
			case IsoDirection.North: return Vector3.right;
			case IsoDirection.East: return Vector3.down;
			case IsoDirection.South: return Vector3.left;
			case IsoDirection.West: return Vector3.up;	
			case IsoDirection.Up: return Vector3.forward;
			case IsoDirection.Down: return Vector3.back;
			default: return Vector2.zero;
		}
	}

	public static Vector2 isoProjection(Vector3 pt)
	{        
 		Vector2 newPt = new Vector2(0, 0);
		// For example, (2, 1, 0) projects to (1, 1.5), and z raises the point.
		newPt.x = pt.x - pt.y;
		newPt.y = (pt.x + pt.y) / 2;
		newPt.y += pt.z;
		return newPt;
	}
}

// Stand-in for the isometric toolkit's IsoObject component. The game only switches it on and off (GridMap.initBubble);
// the tile's own code places the object, so nothing more is kept here.
using UnityEngine;

public class IsoObject : MonoBehaviour
{
}

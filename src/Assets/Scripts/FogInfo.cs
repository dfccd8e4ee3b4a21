/*
 * Fog tile that returns itself to its pool through PoolDestroyObject.
 */
using UnityEngine;

public class FogInfo : MonoBehaviour {
	public void Destroy()
    {
        GetComponent<PoolDestroyObject>().DestroyObject();
    }
}

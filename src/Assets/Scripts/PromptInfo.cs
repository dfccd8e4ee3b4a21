/*
 * Prompt closes by deactivating its GameObject rather than destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prompt : MonoBehaviour {
	public void Destroy()
    {
        gameObject.SetActive(false);
    }
}

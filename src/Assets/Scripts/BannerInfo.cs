/*
 * Banner marker whose setup is handed to GameHelper.initBanner with the camp and the stored
 * Banner. Activation only toggles its sprite's visibility.
 */
using UnityEngine;

public class BannerInfo : MonoBehaviour {
    public GameData.Banner Banner;
    public Tile Tile;
    public SpriteRenderer spriteRenderer;
	
    public void Init(int camp)
    {
        Debug.Log(camp+" "+ this.gameObject.name);
        GameHelper.Instance.initBanner(this,camp, Banner);
    }
    public void Activation(bool activation)
    {
        spriteRenderer.enabled = activation;
    }
}

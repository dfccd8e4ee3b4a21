using UnityEngine;

public class BannerInfo : MonoBehaviour {
    public GameData.Banner Banner;
    public Tile Tile;
    public SpriteRenderer spriteRenderer;
	
    public void inte(int cmap)
    {
        Debug.Log(cmap+" "+ this.gameObject.name);
        GameHelper.Instance.initBanner(this,cmap, Banner);
    }
    public void Activation(bool activation)
    {
        spriteRenderer.enabled = activation;
    }
}

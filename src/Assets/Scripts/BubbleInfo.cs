/*
 * Bubble marker whose Activation shows or hides the sprite and enables or disables its circle
 * collider together.
 */
using UnityEngine;

public class BubbleInfo : MonoBehaviour {
    public Tile Tile;
    public Tile Unit;
    public GameData.Bubble bubble;
    public CircleCollider2D CircleCollider2D;
    public SpriteRenderer SpriteRenderer;
	public void Activation(bool activation)
    {
        SpriteRenderer.enabled = activation;
        CircleCollider2D.enabled = activation;
    }
}

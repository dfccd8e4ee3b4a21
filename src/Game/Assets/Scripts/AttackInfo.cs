/*
 * Plain data holder for an attack marker; it has no behaviour, only public fields.
 */
using UnityEngine;

public class AttackInfo : MonoBehaviour {
    public Tile Tile;
    public Vector3 AttackPos;
    public int mobile;
    public int AttackPosmobile;
    public bool Send;
    public GameData.AttackInfoTyle AttackInfoTyle;
    public SpriteRenderer sprite;
}

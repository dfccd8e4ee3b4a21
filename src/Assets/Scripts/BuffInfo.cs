/*
 * Holds the effect child objects for one map tile. init hides every effect, marks the Tile
 * inactive and resets Buff to Null. Each setter switches on one effect and passes the hp value to
 * its component.
 */
using UnityEngine;

public class BuffInfo : MonoBehaviour {
    public GameObject Occupied;
    public GameObject UnitUp;
    public GameObject CityUp;
    public GameObject CityRiot;
    public GameObject Restore;
    public GameObject Bettacked;
    public Tile Tile;
    public GameData.Buff Buff;

    public void init()
    {
        Tile.Activation = false;
        Occupied.gameObject.SetActive(false);
        UnitUp.gameObject.SetActive(false);
        CityUp.gameObject.SetActive(false);
        CityRiot.gameObject.SetActive(false);
        Restore.gameObject.SetActive(false);
        Bettacked.gameObject.SetActive(false);
        Buff = GameData.Buff.Null;
    }

    public void SetBuffRestore(Vector3 vector,int hp)
    {
        // Effects that are already showing stay on; only init turns them all off.
        Restore.gameObject.SetActive(true);
        Restore.gameObject.GetComponent<Restore>().SetHp(hp);
    }

    public void SetBuffBeAttacked(Vector3 vector, int hp)
    {
        Bettacked.gameObject.SetActive(true);
        Bettacked.gameObject.GetComponent<BeAttacked>().SetHp(hp);
    }
}

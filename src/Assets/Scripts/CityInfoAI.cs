/*
 * Per-city AI state. Init, called from CityInfo.Init, resets CityStatus to StandBy.
 */
using UnityEngine;

public class CityInfoAI : MonoBehaviour {
    public int id = -1;
    public bool Confirm;
    public GameData.CityStatus CityStatus;

    public void Init()
    {
        CityStatus = GameData.CityStatus.StandBy;
    }
}

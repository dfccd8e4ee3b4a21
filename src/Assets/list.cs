using UnityEngine;

public class list : MonoBehaviour
{
    public int S;
    public int tybe;
}

/*
 * A MonoBehaviour that only stores two public integers, Index and Type, on its object.
 */
using UnityEngine;

public class ListItem : MonoBehaviour
{
    public int Index;
    public int Type;
}

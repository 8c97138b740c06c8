/*
 * Data for a pickable item: its type index, slot sprite and hand object.
 */
using UnityEngine;

public class Oggetto : MonoBehaviour
{
    public byte tipo;
    public Sprite sprite;
    public GameObject mano;
}

/*
 * Describes a request; tipiCheCurano holds, per Oggetto.tipo index, whether that item type
 * satisfies it.
 */
using UnityEngine;

public class Richiesta : MonoBehaviour
{
    public bool voglioMorire;
    public bool Parla;
    [Header("0 Siringa")]
    [Header("1 Pasticche")]
    [Header("2 Carta Igienica")]
    [Header("3 Cibo")]
    public bool[] tipiCheCurano = new bool[4];
    public Sprite sprite;
    public float tempo;
    
}

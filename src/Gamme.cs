/*
 * Lists five values, ConstructionLourde through Offroad, numbered 0 to 4 in order.
 */
using UnityEngine;

public enum Gamme
{
    ConstructionLourde,
    Construction,
    Livraison,
    Transport,
    Offroad
}

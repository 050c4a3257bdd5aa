/*
 * Offers two ambiance choices, Campagne as 0 and Ville as 1.
 */
using UnityEngine;

public enum SoundAmnbiance
{
    Campagne,
    Ville
}

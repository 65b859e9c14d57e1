/*
 * Names two footstep kinds, Grass and Wood, valued 0 and 1.
 */
using UnityEngine;

public enum Footstep
{
    Grass,
    Wood
}

/*
 * Names four player states: Active, Hiding, EnterHiding and Safe.
 */
using UnityEngine;

public enum PlayerStates
{
    Active,
    Hiding,
    EnterHiding,
    Safe
}

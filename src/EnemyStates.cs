/*
 * Names nine enemy states, with None as the last value.
 */
using UnityEngine;

public enum EnemyStates
{
    Wander,
    Search,
    Chase,
    Rest,
    Avoid,
    Stunned,
    ExitArea,
    Trapped,
    None
}

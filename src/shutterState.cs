/*
 * Names four shutter states: Open, Closed, and the in-between Opening and Closing.
 */
using UnityEngine;

public enum shutterState {
    Open, 
    Closed,
    Opening, 
    Closing
}

using UnityEngine;

/// <summary>
/// Marks a breakable prop's sorting-layer object, which the prop turns off; it holds nothing.
/// </summary>
public class ChangeSortingLayer : MonoBehaviour
{
}

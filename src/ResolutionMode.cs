/*
 * Two resolution modes with fixed values: 0 for constant resolution, 1 for constant pixel size.
 */
using UnityEngine;

public enum ResolutionMode
{
    ConstantResolution = 0,
    ConstantPixelSize = 1
}

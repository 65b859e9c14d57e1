using UnityEngine;

/// <summary>
/// Marks a cutscene line's camera set-up; it holds nothing.
/// </summary>
public class CameraSetter : MonoBehaviour
{
}

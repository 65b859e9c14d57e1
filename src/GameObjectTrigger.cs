using UnityEngine;

/// <summary>
/// Something a cutscene line activates at its start or end.
/// </summary>
public abstract class GameObjectTrigger : MonoBehaviour
{
    public abstract void Activate();
}

using UnityEngine;

public class ClaireMom : Human
{
    // Start is called before the first frame update
    void Start()
    {
        // Only sets up sprites; has no behaviour of its own.
        SetupSprites();
    }
}

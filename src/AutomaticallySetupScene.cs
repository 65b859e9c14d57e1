/*
 * Activates every GameObject listed in allObjects when the component's Start runs.
 */
using UnityEngine;

public class AutomaticallySetupScene : MonoBehaviour {

    public GameObject[] allObjects;

	// Use this for initialization
	void Start () {
		foreach(GameObject g in allObjects)
        {
            g.SetActive(true);
        }
	}

}

/*
 * Whenever enabled, moves the player onto this object's position facing down, then deactivates
 * itself.
 */
using UnityEngine;

public class SetPlayerPosition : MonoBehaviour {

	void OnEnable () {
        SetPosition();
	}

    public void SetPosition()
    {
        Debug.Log("SetPosition");
        PlayerMother.instance.transform.position = transform.position;
        PlayerMother.instance.dir = Actor.Direction.Down;
        PlayerMother.instance.UpdateDirection(Actor.Direction.Down);
        gameObject.SetActive(false);
    }
}

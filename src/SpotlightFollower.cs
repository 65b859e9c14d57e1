/*
 * While the player hit box stays in this trigger, the spotlight shows and eases toward it at 3
 * times deltaTime per step; when the hit box leaves, the spotlight hides.
 */
using UnityEngine;

public class SpotlightFollower : MonoBehaviour
{
	public GameObject spotlight;

	private Vector3 pos;

	void Start()
	{
		spotlight.SetActive(false);
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (collision.tag == "PlayerHitBox")
		{
			spotlight.SetActive(true);
			pos = Vector3.Lerp(spotlight.transform.position, collision.transform.position, Time.deltaTime * 3f);
			spotlight.transform.position = pos;
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.tag == "PlayerHitBox")
		{
			spotlight.SetActive(false);
		}
	}
}

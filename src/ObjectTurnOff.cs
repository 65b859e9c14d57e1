using UnityEngine;

/// <summary>
/// Used by layered images to follow an object and toggle it when in player view.
/// </summary>
public class ObjectTurnOff : MonoBehaviour
{

    /// <summary>
    /// Followed target; if it is destroyed, LateUpdate turns this object off.
    /// </summary>
    public GameObject obj;
    // Start is called before the first frame update
    void Start()
    {
        if(obj)
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Entering the PlayerView trigger shows the target and snaps this object onto it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PlayerView" && obj)
        {
            obj.gameObject.SetActive(true);
            transform.position = obj.transform.position;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerView" && obj)
        {
            obj.gameObject.SetActive(false);
            transform.position = obj.transform.position;

        }
    }

    /// <summary>
    /// Runs after movement so the follower matches the target's final position each frame.
    /// </summary>
    private void LateUpdate()
    {
        if (obj)
        {
            transform.position = obj.transform.position;
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }
}

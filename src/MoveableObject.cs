/*
 * Keeps a fall flag for one object in the SaveManager under "ObjectFallen" plus saveStringName, so
 * an object that fell stays gone when enabled again. ObjectFall shakes the camera, masks the
 * sprites, turns off the box collider and raises gravity so the body drops, then stores "true".
 */
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
    public Rigidbody2D rb;
    public BoxCollider2D box;
    public SpriteRenderer[] sr;

    /// <summary>
    /// Objects with the same name share one flag.
    /// </summary>
    public string saveStringName;

    void OnEnable()
    {
        if (SaveManager.instance != null)
        {
            // A missing key is created as "false"; a stored value containing "true" hides the
            // object.
            if (SaveManager.instance.hasString("ObjectFallen" + saveStringName))
            {
                Debug.Log("Has ObjectFallen string");
                if (SaveManager.instance.GetString("ObjectFallen" + saveStringName).Contains("true"))
                {
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                SaveManager.instance.SetString("ObjectFallen" + saveStringName, "false");
            }
            Debug.Log("ObjectFallen:" + SaveManager.instance.GetString("ObjectFallen" + saveStringName));
        }
    }

    public void ObjectFall()
    {
        GameplayFeedback.instance.OnCameraShake();
        foreach (SpriteRenderer spriteRenderer in sr) {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }
        box.enabled = false;
        rb.gravityScale = 15;

        SaveManager.instance.SetString("ObjectFallen" + saveStringName, "true");
    }
}

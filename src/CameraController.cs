using UnityEngine;

/// <summary>
/// Eases the main camera to the player, or while zoomOut to zoomPosition with a wider view. The
/// easing also settles the kicks of GameplayFeedback.
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    public bool zoomOut;
    public Vector3 zoomPosition;
    public float zoomSize = 10f;
    public float speed = 5f;

    float normalSize;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        normalSize = Camera.main.orthographicSize;
    }

    private void LateUpdate()
    {
        Vector3 target = PlayerMother.instance.transform.position + new Vector3(0, 0, -10f);
        float size = normalSize;

        if (zoomOut)
        {
            target = zoomPosition;
            size = zoomSize;
        }

        // Unscaled time keeps the camera's pace in slow motion and during a hit-stop.
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, target, Time.unscaledDeltaTime * speed);
        Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, size, Time.unscaledDeltaTime * speed);
    }
}

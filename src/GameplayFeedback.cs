using System.Collections;
using UnityEngine;

/// <summary>
/// Hit-stop and kicks of the main camera; CameraController eases the camera back after each kick.
/// </summary>
public class GameplayFeedback : MonoBehaviour
{
    public static GameplayFeedback instance;

    public float freezeTime = 0.1f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void OnFreezeFrameLong()
    {
        // A paused or already frozen game is left as it is.
        if (Time.timeScale > 0)
        {
            StartCoroutine(FreezeFrame(Time.timeScale));
        }
    }

    IEnumerator FreezeFrame(float timeScale)
    {
        Time.timeScale = 0;

        yield return new WaitForSecondsRealtime(freezeTime);

        // Only undone if nothing else changed the time scale meanwhile and the game was not paused,
        // so slow motion comes back as it was.
        if (Time.timeScale == 0 && !PlayerMother.instance.paused)
        {
            Time.timeScale = timeScale;
        }
    }

    public void OnCameraShake()
    {
        Kick(0.5f);
    }

    public void OnCameraShift()
    {
        Kick(0.3f);
    }

    public void OnCameraShiftMedium()
    {
        Kick(0.2f);
    }

    public void OnCameraShiftSmall()
    {
        Kick(0.1f);
    }

    public void OnCameraMove(Vector3 direction)
    {
        Camera.main.transform.position += direction * 0.3f;
    }

    /// <summary>
    /// Moves the camera by strength in a random direction.
    /// </summary>
    void Kick(float strength)
    {
        float angle = Random.Range(0f, 2f * Mathf.PI);
        Camera.main.transform.position += new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * strength;
    }
}

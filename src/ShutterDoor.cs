/*
 * Animates a shutter door by showing one frame object at a time from doorProgress. Index 0 is the
 * closed frame and the last index is the open one. Callers set state to Closing or Opening and
 * call ActivateShutterDoor, which runs the Loop coroutine; it steps the frames and saves the state
 * on every iteration. A MoveableObject inside the trigger while the door is closing reverses it to
 * Opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShutterDoor : MonoBehaviour
{

    public GameObject[] doorProgress;

    public int current;

    public shutterState state;

    public AudioClip errorSFX;
    public AudioClip closeSFX;

    // Start is called before the first frame update
    void Start()
    {
      
    }
    /// <summary>
    /// A saved "Opening" also contains "Open" and is restored as fully open, while "Closing" is
    /// restored as closed. With no saved entry, nothing changes.
    /// </summary>
    public void LoadState()
    {
        if (SaveManager.instance.hasString("ShutterDoorState", gameObject))
        {
            if (SaveManager.instance.GetString("ShutterDoorState", gameObject).Contains("Open"))
            {
                state = shutterState.Open;
                TurnOffDoorObjects();
                doorProgress[doorProgress.Length - 1].SetActive(true);
                current = doorProgress.Length - 1;
            }
            else
            {
                state = shutterState.Closed;
                TurnOffDoorObjects();
                doorProgress[0].SetActive(true);
                current = 0;
            }
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "MoveableObject")
        if(state == shutterState.Closing)
        {
            // Reversing here stops the door from closing on the object, and the restarted Loop
            // then steps it back open.
            SFXManager.instance.PlaySFX(errorSFX, transform);
            GameObject spark = ObjectPooler.sharedInstance.GetPooledObject("Spark");
            spark.transform.position = transform.position;
            spark.SetActive(true);
            state = shutterState.Opening;
            ActivateShutterDoor();
        }
    }
    public void TurnOffDoorObjects()
    {
        foreach (var door in doorProgress)
        {
            door.SetActive(false);
        }
    }
    public void ActivateShutterDoor()
    {
        // Unity cannot start a coroutine on an inactive object, and stopping the running ones
        // first ensures that only one Loop steps the frames.
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine("Loop");
        }
    }
    IEnumerator Loop()
    {
        float timer = 0;
        // The Open and Closed branches show their end frame and set timer to 1, which ends the
        // loop. The moving branches reset timer after each step, so they keep looping until they
        // reach an end state.
        while (timer < 1)
        {
            timer += Time.deltaTime;

            if (state == shutterState.Open)
            {
                TurnOffDoorObjects();
                doorProgress[doorProgress.Length - 1].SetActive(true);
                current = doorProgress.Length - 1;
                timer = 1;
            }
            else if (state == shutterState.Closed)
            {
                TurnOffDoorObjects();
                doorProgress[0].SetActive(true);
                current = 0;
                timer = 1;
            }
            else if (state == shutterState.Closing)
            {
                // Each frame step waits for more than 0.025 seconds of accumulated time. With five
                // frames, Closing from index 4 steps to 3, 2, 1 and 0, switches to Closed, and the
                // next iteration ends the loop.
                if (timer > 0.025f)
                {
                    SFXManager.instance.PlaySFX(closeSFX, transform);
                    current--;
                    if (current <= 0)
                    {
                        current = 0;
                        state = shutterState.Closed;
                        timer = 0;
                    }
                    TurnOffDoorObjects();
                    doorProgress[current].SetActive(true);
                    timer = 0;
                }
            }
            else if(state == shutterState.Opening)
            {
                if (timer > 0.025f)
                {
                    SFXManager.instance.PlaySFX(closeSFX, transform);
                    current++;
                    if (current >= doorProgress.Length)
                    {
                        current = doorProgress.Length - 1;
                        state = shutterState.Open;
                        timer = 0;
                    }
                    TurnOffDoorObjects();
                    doorProgress[current].SetActive(true);
                    timer = 0;
                }
            }
            // Saving on every iteration records mid-move states too, which LoadState maps as
            // described above.
            SaveManager.instance.SetString("ShutterDoorState", gameObject, state.ToString());
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }
}

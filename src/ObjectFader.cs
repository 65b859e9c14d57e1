/*
 * Fades a set of sprites while the player's hitbox is inside this trigger and shows or hides them
 * as the player's view trigger enters or leaves. The hitbox staying fades them to 15% alpha and
 * leaving fades them back to full through the ChangeColor coroutine; with
 * DisableObjectsOutsideOfView set, the sprites start hidden and are only active while the view
 * overlaps. OnlyDisableObjects turns the fading off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectFader : MonoBehaviour
{
    public SpriteRenderer[] ObjectsToFade;
    public bool OnlyDisableObjects;
    Color targetColor;

    public bool DisableObjectsOutsideOfView = true;

    private void Start()
    {
        if (DisableObjectsOutsideOfView)
        {
            for (int i = 0; i < ObjectsToFade.Length; i++)
            {
                if (ObjectsToFade[i] != null) ObjectsToFade[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox" && !OnlyDisableObjects)
        {
            // Started and stopped by name, because stopping by string only works for a coroutine
            // started by string. Restarting on each physics step resets t to 0, so the final color
            // snap comes only after a full second without a restart.
            StopCoroutine("ChangeColor");
            targetColor = new Color(1, 1, 1, 0.15f);
            StartCoroutine("ChangeColor");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PlayerView")
        {
            for(int i = 0; i < ObjectsToFade.Length; i++)
            {
                if (ObjectsToFade[i] != null)
                    ObjectsToFade[i].gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox" && !OnlyDisableObjects)
        {
            StopCoroutine("ChangeColor");
            targetColor = new Color(1, 1, 1, 1);
            StartCoroutine("ChangeColor");
        }

        if (collision.tag == "PlayerView")
        {
            for (int i = 0; i < ObjectsToFade.Length; i++)
            {
                if (ObjectsToFade[i] != null && DisableObjectsOutsideOfView)
                    ObjectsToFade[i].gameObject.SetActive(false);
            }
        }
    }

    public IEnumerator ChangeColor()
    {
        float t = 0;
        while (t < 1)
        {
            // t counts one second of scaled time; after that the loop ends and the colors are set
            // exactly.
            t += Time.deltaTime;

            for (int i = 0; i < ObjectsToFade.Length; i++)
            {
                // Fading shows every sprite, except where the view shows and hides them: one that a
                // PlayerView exit just hid fades on unseen.
                if(ObjectsToFade[i] != null && !DisableObjectsOutsideOfView)
                    ObjectsToFade[i].gameObject.SetActive(true);

                if (ObjectsToFade[i] != null)
                    ObjectsToFade[i].color = Color.Lerp(ObjectsToFade[i].color, targetColor, Time.deltaTime * 3);
            }

            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < ObjectsToFade.Length; i++)
        {
            if (ObjectsToFade[i] != null) ObjectsToFade[i].color = targetColor;
        }

        yield return new WaitForEndOfFrame();
    }
}

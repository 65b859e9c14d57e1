/*
 * Holds a character's physics body, equipped-item visuals and facing state. UpdateItemDirection
 * turns a facing into a sorting layer for the item sprite, a horizontal flip of the holder and a
 * rotation kept in itemRot for other code to apply. actorKnockedBack restarts a coroutine that
 * keeps knockedBack true for about 0.35 seconds. Footsteps go through SFXManager only while
 * isMoving is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Random = UnityEngine.Random;
public class Actor : MonoBehaviour 
{
    [SerializeField]
    public Rigidbody2D rb;

    public Animator itemAni;
    public SpriteRenderer itemSpriteRenderer;
    public Transform itemHolder;
    protected Quaternion itemRot;

    public bool isUsingItem = false;
    public bool isEndingItemUse;
    public bool doneBuildUp = false;

    public float chargeTimer;

    public Item equippedItem;

    protected bool isMoving;
    public bool knockedBack = false;

    public enum Direction { Up, Down, Left, Right }
    public Direction dir;

    public Footstep stepType;


    public void PlayFootstep()
    {
        if(isMoving)
            SFXManager.instance.PlayFootstep(stepType, this.transform);
    }

    /// <summary>
    /// Up puts the item behind the character and Down puts it in front. Left mirrors the holder's x
    /// scale and Right restores it. Each case stores its own z rotation, for example Left gives -90
    /// degrees.
    /// </summary>
    public void UpdateItemDirection(Actor.Direction dir)
    {
        if (dir == Actor.Direction.Up)
        {
            if (itemSpriteRenderer)
            {
                itemSpriteRenderer.sortingLayerName = "CharacterBelow";
                itemSpriteRenderer.sortingOrder = -1;
            }
            itemRot = Quaternion.Euler(0, 0, 180);
        }
        else if (dir == Actor.Direction.Down)
        {
            if (itemSpriteRenderer)
            { 
                itemSpriteRenderer.sortingLayerName = "CharacterAbove";
                itemSpriteRenderer.sortingOrder = 1;
            }
            itemRot = Quaternion.Euler(0, 0, 0);
        }

        if (dir == Actor.Direction.Left)
        {
            if (itemHolder)
            {
                itemHolder.localScale = new Vector3(-1, 1, 1);
            }
            itemRot = Quaternion.Euler(0, 0, -90);
        }
        else if (dir == Actor.Direction.Right)
        {
            if (itemHolder)
            { 
                itemHolder.localScale = new Vector3(1, 1, 1);
            }
            itemRot = Quaternion.Euler(0, 0, 90);
        }
    }

    public void actorKnockedBack()
    {
        // StartCoroutine cannot run on an inactive object, so knockback is skipped while the actor
        // is disabled.
        if(gameObject.activeInHierarchy)
        {
            // Stopping by the same name first resets the timer, so a repeated hit restarts the
            // full 0.35 seconds instead of running two coroutines.
            StopCoroutine("KnockedBack");
            StartCoroutine("KnockedBack");
        }
    }

    public IEnumerator KnockedBack()
    {
        float t = 0f;
        // Time accumulates per frame. At 60 fps this lasts about 21 frames.
        while(t < 0.35f)
        {
            t += Time.deltaTime;
            knockedBack = true;
            yield return new WaitForEndOfFrame();
        }
        knockedBack = false;
        yield return new WaitForEndOfFrame();
    }

}

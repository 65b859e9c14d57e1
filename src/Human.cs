/*
 * Builds a human character's sprites for each direction from a sheet loaded by index. On each
 * direction change it swaps the head, extras, hat, body and leg sprites and recomputes their
 * sorting orders from the y position. UpdateDirection indexes arrays, filled by SetupSprites or
 * set in the editor, with 0 for down, 1 for up, 2 for left and 3 for right.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Human : Actor
{

    /// <summary>
    /// Loads every asset under Resources/SpriteSheets/SpriteSheetPath and casts fixed indexes to
    /// Sprite: heads 1–4, bodies 5–6, legs 7–8, with the right leg using the legs in reverse order.
    /// Entry 0 is never read.
    /// </summary>
    protected void SetupSprites()
    {
        SpriteSheet = Resources.LoadAll("SpriteSheets/" + SpriteSheetPath);
        
        if(SpriteSheet == null)
        {
            Debug.Log("Couldn't Find SpriteSheet");

            return;
        }
        Heads = new Sprite[]
        {
            (Sprite)SpriteSheet[1],
            (Sprite)SpriteSheet[2],
            (Sprite)SpriteSheet[3],
            (Sprite)SpriteSheet[4],
        };

        Bodies = new Sprite[]
        {
            (Sprite)SpriteSheet[5],
            (Sprite)SpriteSheet[6],
        };

        LegsLeft = new Sprite[]
        {
            (Sprite)SpriteSheet[7],
            (Sprite)SpriteSheet[8],
        };

        LegsRight = new Sprite[]
        {
            (Sprite)SpriteSheet[8],
            (Sprite)SpriteSheet[7],
        };

        // A head extra has the one sprite, entry 10, for every direction.
        if(SpriteSheet.Length > 10)
        {
            HeadExtras = new Sprite[]
            {
                (Sprite)SpriteSheet[10],
                (Sprite)SpriteSheet[10],
                (Sprite)SpriteSheet[10],
                (Sprite)SpriteSheet[10],
            };
        }

        // Back extras and hats read up to index 12, so they need more than 12 entries; a shorter
        // sheet leaves these arrays as they were.
        if(SpriteSheet.Length > 12)
        {
            HeadExtrasBack = new Sprite[]
            {
                (Sprite)SpriteSheet[9],
                (Sprite)SpriteSheet[9],
                (Sprite)SpriteSheet[11],
                (Sprite)SpriteSheet[12],  
            };
        }
        if(SpriteSheet.Length > 12)
        {
            Hats = new Sprite[]
            {
                (Sprite)SpriteSheet[10],
                (Sprite)SpriteSheet[9],
                (Sprite)SpriteSheet[11],
                (Sprite)SpriteSheet[12],  
            };
        }
    }

    /// <summary>
    /// Up and down set the body, the legs and most sort offsets; left and right change only the
    /// head pieces and the back-extra offset.
    /// </summary>
    public virtual void UpdateDirection(Direction dir)
    {
        if(dir == Direction.Up)
        {
            if(Head)
            {
                Head.sprite = Heads[1];
            }

            if(HeadExtra)
            {
                HeadExtra.sprite = HeadExtras[1];
            }

            if(HeadExtraBack)
            {
                HeadExtraBack.sprite = HeadExtrasBack[1];
            }

            if(Hat)
            {
                Hat.sprite = Hats[1];
            }

            if(Body)
            {
                Body.sprite = Bodies[1];
            }

            LegLeft.sprite = LegsLeft[1];
            LegRight.sprite = LegsRight[1];
            
            headSort = 0;
            bodySort = 1;
            hatSort = 1;
            headExtraSort = 1;
            headExtraBackSort = 1;
        }
        else if(dir == Direction.Down)
        {
            Head.sprite = Heads[0];

            if(HeadExtra)
            {
                HeadExtra.sprite = HeadExtras[0];
            }  

            if(HeadExtraBack)
            {
                HeadExtraBack.sprite = HeadExtrasBack[0];
            }  

            if(Hat)
            {
                Hat.sprite = Hats[0];
            }

            if(Body)
            {
                Body.sprite = Bodies[0];
            }
            

            LegLeft.sprite = LegsLeft[0];
            LegRight.sprite = LegsRight[0];

            headSort = 1;
            bodySort = 0;
            hatSort = 1;
            headExtraBackSort = -1;
            
        }

        // Facing left or right keeps the body, the legs and the other offsets from the last up or
        // down call.
        if(dir == Direction.Left)
        {
            Head.sprite = Heads[2];

            if(HeadExtra)
            {
                HeadExtra.sprite = HeadExtras[2];
            }   

            if(HeadExtraBack)
            {
                HeadExtraBack.sprite = HeadExtrasBack[2];
            }  

            if(Hat)
            {
                Hat.sprite = Hats[2];
            }
            
            headExtraBackSort = 1;
        }
        else if(dir == Direction.Right)
        {
            Head.sprite = Heads[3];

            if(HeadExtra)
            {
                HeadExtra.sprite = HeadExtras[3];
            }   

            if(HeadExtraBack)
            {
                HeadExtraBack.sprite = HeadExtrasBack[3];
            }  

            if(Hat)
            {
                Hat.sprite = Hats[3];
            }
           
            headExtraBackSort = 1;
        }

         // The sorting order falls by one per whole unit of y, so lower characters draw over
         // higher ones; at y 3.7 facing up, the head gets 4997 and the body 4998.
         Head.sortingOrder = baseOrder - (int)transform.position.y + headSort;

         if(Body)
         {
            Body.sortingOrder = baseOrder - (int)transform.position.y + bodySort;
         }

        if(Hat)
        {
            Hat.sortingOrder = baseOrder - (int)transform.position.y + hatSort;
        }

        if(HeadExtraBack)
        {
            HeadExtraBack.sortingOrder = baseOrder - (int)transform.position.y + headExtraBackSort;
        }

        

        if(HeadExtra)
        {
            HeadExtra.sortingOrder = baseOrder - (int)transform.position.y + headExtraSort;
        }
        

        // Both legs always sort one step below the body, whichever way the character faces.
        LegLeft.sortingOrder = Body.sortingOrder - 1;
        LegRight.sortingOrder = Body.sortingOrder - 1;   
    }  
    
    [SerializeField] protected Sprite[] Heads;

    [SerializeField] protected Sprite[] Hats;
    [SerializeField] protected Sprite[] HeadExtras;
    [SerializeField] protected Sprite[] HeadExtrasBack;
    [SerializeField] protected Sprite[] Bodies;
    [SerializeField] protected Sprite[] LegsLeft;
    [SerializeField] protected Sprite[] LegsRight;

    [SerializeField] protected Object[] SpriteSheet;
    [SerializeField] protected string SpriteSheetPath;

    [SerializeField] protected SpriteRenderer Head;
    [SerializeField] protected SpriteRenderer HeadExtra;
    [SerializeField] protected SpriteRenderer HeadExtraBack;

    [SerializeField] protected SpriteRenderer Hat;

    [SerializeField] protected SpriteRenderer Body;
    
    [SerializeField] protected SpriteRenderer LegLeft;
    [SerializeField] protected SpriteRenderer LegRight;

    [SerializeField] public Animator fullAni;
    
    protected Face face;

    /// <summary>
    /// Starting sorting order, from which the y position is subtracted.
    /// </summary>
    int baseOrder = 5000;

    /// <summary>
    /// Per-part offsets added to the y-based order, kept between calls.
    /// </summary>
    int headSort;
    int bodySort;
    int headExtraSort;
    int headExtraBackSort;
    int hatSort;
}

/*
 * Clears isUsingItem right after the base use, so checkPlayer keeps accepting the player after a
 * key is used.
 */
using UnityEngine;

[System.Serializable]
public class KeyItem : Item
{
    public override void UseItem(Actor user)
    {
        base.UseItem(user);
        user.isUsingItem = false;
    }
}

/*
 * Declares the expressions a face can be set to show.
 */
using UnityEngine;

public class Face : MonoBehaviour
{
    Animator ani;

    public enum Expression
    {
        Default,
        Squint,
    }

    public void SetExpression(Expression exp)
    {
    }
}

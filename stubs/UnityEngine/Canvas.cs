// Stand-in for UnityEngine's Canvas and CanvasGroup (Unity engine): state only, nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

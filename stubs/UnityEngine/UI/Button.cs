// Stand-in for UnityEngine.UI's Button (Unity UI): onClick only; the menus call it themselves.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

// Stand-in for RetroLook's RetroLookPro (Retro Look Pro): a screen effect on the camera; state only here.
using UnityEngine;

namespace RetroLook
{
    public class RetroLookPro : MonoBehaviour
    {
    }
}

// Stand-in for UnityEngine.UI's Slider (Unity UI): a value kept within minValue and maxValue.

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        float min = 0;
        float max = 1;
        float current = 0;

        public float minValue
        {
            get { return min; }
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get { return max; }
            set { max = value; this.value = current; }
        }

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, min, max); }
        }
    }
}

// Stand-in for UnityEngine's AudioClip (Unity engine): a named clip with a length in seconds, no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }
}

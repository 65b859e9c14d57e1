// Stand-in for UnityEngine's inspector attributes (Unity engine): marks only, no behaviour here.
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }
}

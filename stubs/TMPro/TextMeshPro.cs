// Stand-in for TMPro's TextMeshPro (TextMesh Pro): a world-space text component, nothing is drawn.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

// Stand-in for TextMesh Pro (not the real TMPro): a text label that holds its text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

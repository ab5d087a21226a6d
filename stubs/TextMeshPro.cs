// Stand-in for the TextMeshPro package, so that the game's scripts run outside the engine: the text
// holds its string and colour and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

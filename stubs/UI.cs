// Stand-in for Unity's uGUI package (UnityEngine.UI), so that the game's scripts run outside the
// engine: the widgets hold their values and draw nothing.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

// Stand-ins for the plug-in assets the scripts use (ToastPlugin, UI.Tables, EasyFeedback), not the
// assets themselves: only the members that the scripts call.
using UnityEngine;

namespace ToastPlugin
{
    public static class ToastHelper
    {
        // An Android toast is a device's: the text is printed.
        public static void ShowToast(string text, bool isLong)
        {
            Debug.Log("Toast: " + text);
        }
    }
}

namespace UI.Tables
{
    public class TableLayout : MonoBehaviour { }
}

namespace EasyFeedback
{
    public class FeedbackBoard : MonoBehaviour { }

    public class PriorityDropdown : MonoBehaviour
    {
        public int language;

        public void UpdateValues(int language)
        {
            this.language = language;
        }
    }

    public class CategoryDropdown : MonoBehaviour
    {
        public int language;

        public void UpdateValues(int language)
        {
            this.language = language;
        }
    }
}

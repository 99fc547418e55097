// Stand-in for the DoozyUI package: not the real library. Panels keep whether they are shown;
// nothing is drawn, and Soundy's master volume is only kept.
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public bool isVisible;
        public void Show(bool instantAction) => isVisible = true;
        public void Hide(bool instantAction) => isVisible = false;
    }

    public class UIButton : MonoBehaviour
    {
        public UnityEvent OnClick = new UnityEvent();
    }

    public static class UIManager
    {
        public static class Soundy
        {
            public static float masterVolume = 1;
        }
    }
}

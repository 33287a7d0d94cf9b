/*
 * Keeps one current screen. Awake publishes the latest instance as the static main, and ShowScreen
 * deactivates the previous screen before it activates the new one.
 */
using UnityEngine;

namespace AYUI.UIFrame
{
    public class AY_ViewManager : MonoBehaviour
    {
        public static AY_ViewManager main;
        private GameObject currScreen;

        private void Awake()
        {
            main = this;
        }

        public void ShowScreen(GameObject screen)
        {
            if (currScreen != null)
            {
                currScreen.SetActive(false);
            }
            currScreen = screen;
            currScreen.SetActive(true);
        }

        public GameObject GetCurrScreen()
        {
            return currScreen;
        }
    }
}

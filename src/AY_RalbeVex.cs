using UnityEngine;

namespace RalbeVex.Public
{
    public class AY_RalbeVex
    {
        private static GameObject ayCanvas;

        /// <summary>
        /// The framework's overlay canvas, the screen's size, made on the first call and kept.
        /// </summary>
        public static GameObject GetAYCanvas()
        {
            if (ayCanvas == null)
            {
                ayCanvas = new GameObject("AYCanvas", typeof(RectTransform), typeof(Canvas));
                ayCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
                Object.DontDestroyOnLoad(ayCanvas);
            }
            return ayCanvas;
        }
    }
}

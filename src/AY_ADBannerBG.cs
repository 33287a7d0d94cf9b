/*
 * Styles the banner's background image. The first SetADBannerBGStyle call creates it and keeps it
 * in a static field, and later calls only restyle it. Each call sets its colour, shows or hides it
 * by isShow, and moves it back to the first sibling.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

namespace RalbeVex.Private
{
    /// <summary>
    /// One image at the bottom of the AY canvas, the banner's height, behind the canvas's other children.
    /// </summary>
    public class AY_ADBannerBG
    {
        private static GameObject adBannerBG;

        public static void SetADBannerBGStyle(AY_AdBannerBGStyle adBannerBGStyle)
        {
            RectTransform canvasTransform = AY_RalbeVex.GetAYCanvas().GetComponent<RectTransform>();
            if (adBannerBG == null)
            {
                adBannerBG = new GameObject("ADBannerBG", typeof(RectTransform), typeof(Image));
                adBannerBG.transform.SetParent(canvasTransform, false);
                RectTransform bgTransform = adBannerBG.GetComponent<RectTransform>();
                bgTransform.anchorMin = new Vector2(0, 0);
                bgTransform.anchorMax = new Vector2(1, 0);
                bgTransform.pivot = new Vector2(0.5f, 0);
                // The size is set only at creation. Its height is AY_AdMob's banner height for
                // this canvas, and a zero width delta between x anchors 0 and 1 spans the full
                // width.
                bgTransform.sizeDelta = new Vector2(0, AY_AdMob.GetSmartAdBannerHeightPx(canvasTransform));
            }
            adBannerBG.GetComponent<Image>().color = adBannerBGStyle.color;
            adBannerBG.transform.SetAsFirstSibling();
            adBannerBG.SetActive(adBannerBGStyle.isShow);
        }
    }
}

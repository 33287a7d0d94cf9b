/*
 * Serializable settings for the banner's overlay button, covering its image and its label. It
 * starts hidden, with an empty label at size 40.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RalbeVex.Public
{
    [Serializable]
    public class AY_AdBannerButtonStyle
    {
        public bool isShow = false;
        public Sprite sprite;
        public Image.Type imageType = Image.Type.Simple;
        public Color color = Color.white;
        public Font textFont;
        public Color textColor = Color.black;
        public string text = string.Empty;
        public int textSize = 40;
    }
}

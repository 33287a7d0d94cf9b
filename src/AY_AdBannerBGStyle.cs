/*
 * Serializable settings for the banner background, hidden and black until changed.
 */
using UnityEngine;
using System;

namespace RalbeVex.Public
{
    [Serializable]
    public class AY_AdBannerBGStyle
    {
        public bool isShow = false;
        public Color color = Color.black;
    }
}

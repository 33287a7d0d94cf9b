/*
 * Base component for the game's app. Awake stores the latest instance in a static field, and the
 * static GetAdBannerButtonStyle and OnADBannerButtonClickInter read that field. A subclass that
 * overrides Awake must call base.Awake, or those static calls find no instance.
 */
using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// The game's app derives from this; its Start starts the ads.
    /// </summary>
    public abstract class AY_BaseGameApp : MonoBehaviour
    {
        private static AY_BaseGameApp instance;
        public AY_AdBannerButtonStyle adBannerButtonStyle = new AY_AdBannerButtonStyle();

        protected virtual void Awake()
        {
            instance = this;
        }

        protected virtual void Start()
        {
            AY_AdsUtils.Init();
        }

        public static AY_AdBannerButtonStyle GetAdBannerButtonStyle()
        {
            return instance.adBannerButtonStyle;
        }

        public static void OnADBannerButtonClickInter()
        {
            instance.OnADBannerButtonClick();
        }

        protected abstract void OnADBannerButtonClick();
    }
}

/*
 * Decides whether and which ad to show for a given ad type and tag, and keeps the configuration
 * and show history this needs. Configuration is loaded once into a static JSON cache by
 * SetAdsPriorityData, and GetAdData hands out filtered copies of it. Each Show method first asks
 * AdTagShouldShow, which applies busy checks, time windows and per-tag call counters. It then
 * narrows the copied data through GetAvailableAdData, FilterAdMethod or RemoveAdMethod and
 * GetRandomAd before passing the chosen entry to a provider. Show and click times are written
 * under each "adid" in the persisted "screen_showed" node, which later limits how often an entry
 * can return. Message dialogs pause the game with PauseGame and ResumeGame, which share a set of
 * pause sources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using SimpleJSON;
using DG.Tweening;
using UnityEngine.EventSystems;
using RalbeVex.Private;
using AYUI.UIFrame;

namespace RalbeVex.Public
{
    public class AY_AdsUtils
    {
        public const string logTag = "ads";
        /// <summary>
        /// Key pattern for the per-type time of the last shown ad, for example "last_ad_ab_time".
        /// AdTagShouldShow reads it for the interval rule, and ShowADBanner writes it.
        /// </summary>
        public const string LAST_AD_TIME_FORMAT = "last_ad_{0}_time";
        /// <summary>
        /// Path of the copy that SetAdsData writes and that SetAdsPriorityData reads at start-up
        /// before falling back to the bundled Resources data.
        /// </summary>
        private static string adsFilePath = "/ads.jsn";
        /// <summary>
        /// Whole ad configuration keyed by ad type, such as "screen", "message" or "banner". It
        /// stays null until a non-empty configuration is loaded, and GetAdData then returns null
        /// for every type.
        /// </summary>
        private static SimpleJSON.JSONNode adsJsonData = null;
        /// <summary>
        /// Holds one configuration section together with the set of ad_method codes it accepts, and
        /// picks a priority-weighted entry among the accepted ones. It is used only for the banner
        /// section.
        /// </summary>
        private class AdsMethod
        {
            private SimpleJSON.JSONNode adsData;
            private List<string> supportAds = new List<string>();

            /// <summary>
            /// Duplicate codes are dropped, so each supported method is stored once.
            /// </summary>
            public AdsMethod(params string[] mSupportAds)
            {
                foreach (string ads in mSupportAds)
                {
                    if (!supportAds.Contains(ads))
                    {
                        supportAds.Add(ads);
                    }
                }
            }

            public void SetAdsData(SimpleJSON.JSONNode mAdsData)
            {
                this.adsData = mAdsData;
            }

            /// <summary>
            /// Makes two passes over the section: the first sums the priorities of supported
            /// entries, and the second walks the same entries until the running sum passes the
            /// draw. For example, with A unsupported, B at priority 2 and C at priority 3, the
            /// total is 5 and the draw is 0..4, so 0–1 picks B and 2–4 picks C.
            /// </summary>
            public SimpleJSON.JSONNode GetRandomAd()
            {
                if (adsData == null || adsData.Count <= 0)
                {
                    AY_DebugForAY.Log(logTag, "GetRandomAd adsData null");
                    return null;
                }

                // Fallback result: the first entry is returned even if its method is unsupported,
                // when no supported entry carries a positive priority.
                SimpleJSON.JSONNode retAdData = adsData[0];

                int totalPriority = 0;

                for (int i = 0; i < adsData.Count; i++)
                {
                    if (adsData[i]["ad_method"] != null && supportAds.Contains(adsData[i]["ad_method"].Value))
                    {
                        if (adsData[i]["priority"] != null)
                        {
                            totalPriority += adsData[i]["priority"].AsInt;
                        }
                    }
                }
                // Random.Range with ints excludes the upper bound, so mRandom lies in 0..total-1;
                // with a total of 0 no entry is above it and the fallback above is kept.
                int mRandom = UnityEngine.Random.Range(0, totalPriority);
                int priority = 0;
                for (int i = 0; i < adsData.Count; i++)
                {
                    if (adsData[i]["ad_method"] != null && supportAds.Contains(adsData[i]["ad_method"].Value))
                    {
                        if (adsData[i]["priority"] != null)
                        {
                            priority += adsData[i]["priority"].AsInt;
                        }
                        // The first entry whose running sum is above mRandom wins: with priorities
                        // 2 and 3 the first takes 2 of 5 draws.
                        if (priority > mRandom)
                        {
                            retAdData = adsData[i];
                            break;
                        }
                    }
                }
                AY_DebugForAY.Log(logTag, "GetRandomAd retAdData: " + retAdData.ToString());
                return retAdData;
            }
        }

        /// <summary>
        /// Banner picker, which accepts only "bam" entries. SetAdsPriorityData fills it from the
        /// "banner" section.
        /// </summary>
        static AdsMethod bannerAds = new AdsMethod("bam");

        /// <summary>
        /// Number of ad message dialogs currently open. ShowAdAlertDialog raises it and the
        /// dialog's button callback lowers it. While it is above zero, ShowMessageBox opens no new
        /// dialog.
        /// </summary>
        private static int adAlertDialogCount = 0;
        /// <summary>
        /// UTC seconds when the app was last paused. A value of 0 means no pause has been seen yet,
        /// and the resume handler then skips the message box.
        /// </summary>
        private static int timeSuspend = 0;

        public AY_AdsUtils()
        {
        }



        #region 顶层API 供AY应用调用

        /// <summary>
        /// Loads ad data first, so that the cache and banner picker are ready before the manager
        /// starts and before any resume or start-up ad is requested. It then registers the pause
        /// handler and schedules a message box one second later.
        /// </summary>
        public static void Init()
        {
            SetAdsPriorityData();

            AY_AdsMgr.Init();

            // On pause, the handler stamps the time. On resume, it may show a message box if the
            // app was away longer than "resume_interval" seconds and the current screen is not
            // "PlayGroundScreen".
            Action<bool> onApplicationPause = isPause =>
            {
                if (isPause == false)
                {
                    if (timeSuspend != 0 && AY_Utils.GetUtcDtSec() - timeSuspend > AY_Data.GetInt("appparams", "resume_interval", 0) && AY_ViewManager.main != null && AY_ViewManager.main.GetCurrScreen().name != "PlayGroundScreen")
                    {
                        // The half-second delay lets the resumed app settle before a dialog pauses
                        // it again.
                        AY_Helper.PerformWithDelay(0.5f, () =>
                        {
                            AY_AdsUtils.ShowMessageBox();
                        });
                    }
                    // A resume interstitial is requested on every resume, whatever the away time.
                    // AdTagShouldShow still decides whether it appears.
                    AY_AdsUtils.ShowADInterstitial("resume");
                }
                else
                {
                    timeSuspend = AY_Utils.GetUtcDtSec();
                }
            };
            AY_Helper.AddOnSystem(onApplicationPause);

            AY_Helper.PerformWithDelay(1f, () =>
            {
                AY_AdsUtils.ShowMessageBox();
            });
        }


        static bool isPaused = false;
        static float lastTimeScale = 0f;
        /// <summary>
        /// The pause state is shared by all callers. Each named source sets its own flag, and the
        /// game only resumes when no flag is true. lastTimeScale keeps the scale from before the
        /// first pause.
        /// </summary>
        static Dictionary<string, bool> pauseSourceMap = new Dictionary<string, bool>();
        /// <summary>
        /// Only the first active pause saves the time scale and disables UI. Further sources just
        /// add their flag, so a nested pause never saves a scale of 0 as the value to restore.
        /// </summary>
        public static void PauseGame(string pauseSource = "game")
        {
            pauseSourceMap[pauseSource] = true;
            if (!isPaused)
            {
                isPaused = true;
                lastTimeScale = Time.timeScale;
                Time.timeScale = 0.0f;
                DisableUI(true);
            }
        }

        /// <summary>
        /// Clears this source's flag. Time and UI come back only after every source is cleared. For
        /// example, pausing "game" and "ad" and then resuming "game" stays paused until "ad"
        /// resumes. Pausing the same source twice needs only one resume.
        /// </summary>
        public static void ResumeGame(string pauseSource = "game")
        {
            pauseSourceMap[pauseSource] = false;
            if (isPaused && !pauseSourceMap.ContainsValue(true))
            {
                isPaused = false;
                Time.timeScale = lastTimeScale;
                DisableUI(false);
            }
        }

        static EventSystem kEventSystem = null;
        /// <summary>
        /// Disables the current EventSystem so that UI input stops while the game is paused, and
        /// remembers it for re-enabling. On resume it is made current again so input returns
        /// through the same instance.
        /// </summary>
        private static void DisableUI(bool pause)
        {
            if(pause && EventSystem.current)
            {
                kEventSystem = EventSystem.current;
                kEventSystem.enabled = false;
            }
            else if (!pause && kEventSystem)
            {
                kEventSystem.enabled = true;
                EventSystem.current = kEventSystem;
            }
        }

        /// <summary>
        /// True when the stored "is_removeads" value is above zero. AdTagShouldShow then blocks
        /// non-fullscreen ad types, and FilterAdData keeps only "sas" screen entries.
        /// </summary>
        public static bool IsRemoveAds()
        {
            if (AY_Data.GetInt("sys", "is_removeads", 0) > 0)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// End of the skip window, in realtimeSinceStartup seconds. That clock keeps running while
        /// timeScale is 0, so the window still expires during a pause.
        /// </summary>
        private static float timeOfEndSkip;

        /// <summary>
        /// Starts a window during which AdTagShouldShow returns 4 for types "am" and "as". Each
        /// call replaces the previous end time rather than extending it.
        /// </summary>
        public static void SkipInterstitial(float seconds = 20f)
        {
            timeOfEndSkip = Time.realtimeSinceStartup + seconds;
        }

        /// <summary>
        /// Returns 0 when the ad should show. Any other value is the reason it was refused: 2 ads
        /// removed, 3 another flow busy, 4 skip window, 5 interstitial already showing, 6 too early
        /// in play, 7 interval not reached, 8 tag disabled, 9 call count below its threshold, and 1
        /// the call is not on the show rhythm. The checks run in that order, and only calls that
        /// reach the counter step change stored state.
        /// </summary>
        public static int AdTagShouldShow(string adType, string adTag)
        {
            int retShow = 1;

            // These types are still shown after ads were removed. Every other type returns 2 in
            // that case.
            List<string> fullScreens = new List<string>() { "ax", "am", "at", "ar", "ams", "amc", "ae" };
            if (!fullScreens.Contains(adType))
            {
                if (IsRemoveAds())
                {
                    return 2;
                }
            }

            // Any purchase, web view, Facebook, share or notification flow in progress blocks
            // every ad type, including fullscreen ones.
            if (AY_IAPMgr.IsPurchaseBusying()||AY_WebView.IsWebViewShown()|| AY_Facebook.IsBusying()||AY_Share.IsBusying()||AY_Notification.IsBusying())
            {
                return 3;
            }

            // "at" and "am" return as soon as nothing is busy. They skip the skip window, timing
            // rules and counters below, so they never advance a tag counter.
            List<string> immediatelyList = new List<string>() { "at", "am" };
            if (immediatelyList.Contains(adType))
            {
                return 0;
            }

            List<string> allowBreakList = new List<string>() { "am", "as" };
            if (allowBreakList.Contains(adType))
            {
                if(timeOfEndSkip > Time.realtimeSinceStartup)
                {
                    return 4;
                }
            }

            if (AY_AdsMgr.IsInterstitialShow())
            {
                return 5;
            }

            // A "debug_" value in "sys" overrides the configured "appparams" value for this type.
            // A value of -1 in both means the rule is off.
            int adNoFirstSecond = -1;
            int adNoFirstSecondDebug = AY_Data.GetInt("sys", "debug_no_first_seconds_" + adType, -1);
            if (adNoFirstSecondDebug != -1)
            {
                adNoFirstSecond = adNoFirstSecondDebug;
            }
            else
            {
                adNoFirstSecond = AY_Data.GetInt("appparams", adType + "_until", -1);
            }
            // Blocks the type until the play time reaches the configured seconds. For example,
            // with "as_until" set to 120, an "as" request after 90 seconds of play returns 6.
            if (adNoFirstSecond != -1)
            {
                int playTimeSeconds = AY_Utils.GetPlaySeconds();
                AY_DebugForAY.Log(logTag, "AY_AdsUtils " + adType + "no first seconds--====" + playTimeSeconds + " " + adNoFirstSecond + " " + (playTimeSeconds < adNoFirstSecond));
                if (playTimeSeconds < adNoFirstSecond)
                {
                    return 6;
                }
            }


            // Minimum seconds between two ads of this type, with the same debug override. It is
            // measured from the stored last-ad time, and there is no limit when no last time has
            // been stored.
            int adInterval = -1;
            int adIntervalDebug = AY_Data.GetInt("sys", "debug_interval_" + adType, -1);
            if (adIntervalDebug != -1)
            {
                adInterval = adIntervalDebug;
            }
            else
            {
                adInterval = AY_Data.GetInt("appparams", adType + "_interval", -1);
            }
            if (adInterval != -1)
            {
                int lastAdTime = AY_Data.GetInt("sys", string.Format(LAST_AD_TIME_FORMAT, adType), -1);
                if (lastAdTime != -1)
                {
                    AY_DebugForAY.Log(logTag, "AY_AdsUtils " + adType + "_interval_second " + lastAdTime + " " + AY_Utils.GetUtcDtSec() + " " + adInterval);
                    // For example, with an interval of 60 and a last ad 45 seconds ago, the
                    // difference is below 60 and the call returns 7.
                    if (AY_Utils.GetUtcDtSec() - lastAdTime < adInterval)
                    {
                        return 7;
                    }
                }
            }

            // An empty tag is treated as "default", so a tag is always part of the key.
            if (string.IsNullOrEmpty(adTag))
            {
                adTag = "default";
            }
            // For example, type "as" with tag "pause" uses "as_pause". If that key is not
            // configured, the key becomes the type default from GetAdTagDefault, "as_default".
            string paramName = adType + "_" + adTag;
            if (AY_Data.GetString("appparams", paramName, null) == null)
            {
                paramName = GetAdTagDefault(adType);
            }

            // The configured value means "show on every Nth call". A value of 0 or a missing key
            // disables this tag.
            int showPerTime = AY_Data.GetInt("appparams", paramName, 0);
            AY_DebugForAY.LogFormat(logTag, "AY_AdsUtils paramName {0} showPerTime {1}",paramName, showPerTime);
            if (showPerTime == 0)
            {
                return 8;
            }

            // The counter starts at 1 and is saved before the threshold check, so calls refused
            // with 9, or off the rhythm, still count.
            int callTimes = AY_Data.GetInt("sys", paramName + "_times", 1);
            AY_Data.SetInt("sys", paramName + "_times", callTimes + 1, true);
            // The threshold belongs to the same key as the counter, the type default for a
            // fallback tag.
            int showUntil = AY_Data.GetInt("appparams", paramName + "_until", 0);
            AY_DebugForAY.Log(logTag, "AY_AdsUtils calltimes < showtimes_until " + callTimes + " " + showUntil + " " + (callTimes < showUntil));
            // For example, with "as_default_until" at 5, calls 1 to 4 return 9 and counting
            // continues from there.
            if (callTimes < showUntil)
            {
                return 9;
            }
            // A show happens on every multiple of showPerTime. With showPerTime 3 and no
            // threshold, calls 3, 6, 9 return 0 and the rest return 1.
            if(showPerTime != 0 && callTimes % showPerTime == 0)
            {
                retShow = 0;
            }

            AY_DebugForAY.Log(logTag, "AY_AdsUtils ad should show " + paramName + " " + retShow);

            return retShow;
        }
        #endregion

        #region 常用广告类型调用

        /// <summary>
        /// Collects device, target and store values plus the ad's "adid", "aid" and "ad_method"
        /// into query parameters via AY_Utils.ArrayToUrlValuePair, then opens the resulting address
        /// with Application.OpenURL.
        /// </summary>
        public static void OpenAdUrl(SimpleJSON.JSONNode adData)
        {
            Dictionary<string, string> tDict = new Dictionary<string, string>();
            tDict.Add("d", AY_Utils.GetDeviceId());
            tDict.Add("ad", adData["adid"].Value);
            tDict.Add("t", AY_Utils.GetTargetType().ToString());
            tDict.Add("m", UnityEngine.SystemInfo.deviceModel);
            tDict.Add("dv", AY_Utils.GetDeviceType().ToString());
            tDict.Add("fa", AY_Data.GetString("appcfg", "aid", string.Empty));
            tDict.Add("ta", adData["aid"].Value);
            tDict.Add("am", adData["ad_method"].Value);

            string paramsUrl = "https://links.example/l/?" + AY_Utils.ArrayToUrlValuePair(tDict);
            AY_DebugForAY.Log(logTag, "OpenAdUrl\n"+paramsUrl);
            Application.OpenURL(paramsUrl);
        }

        /// <summary>
        /// The 1x1 texture is only a starting point. LoadImage replaces its size and contents with
        /// the decoded image, and the sprite covers the whole texture, pivoted at its centre. Any
        /// exception during creation is swallowed and null is returned.
        /// </summary>
        public static Sprite CreateSprite(byte[] imageBytes)
        {
            Sprite retSprite = null;
            try
            {
                Texture2D tTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                tTexture.LoadImage(imageBytes);
                Rect tRect = new Rect(0.0f, 0.0f, tTexture.width, tTexture.height);
                retSprite = Sprite.Create(tTexture, tRect, new UnityEngine.Vector2(.5f, .5f));
            }
            catch { }
            return retSprite;
        }

        /// <summary>
        /// Returns null when nothing is cached for the type. Otherwise it returns a filtered list
        /// built from a fresh copy.
        /// </summary>
        public static SimpleJSON.JSONNode GetAdData(string adType)
        {
            if (adsJsonData == null || adsJsonData[adType] == null)
            {
                return null;
            } 
			// Serialising and re-parsing produces new nodes, so the Remove calls made by the
			// filters and pickers never shrink the cached adsJsonData.
			SimpleJSON.JSONNode retAdsData = SimpleJSON.JSONNode.Parse(adsJsonData[adType].ToString());
            return FilterAdData(retAdsData, adType);
        }

        /// <summary>
        /// Removes entries from the given list in place and returns it. The steps are: the date
        /// window, then already installed apps, then reward entries for certain types, then the
        /// remove-ads rule for "screen", then the supported task methods for "task".
        /// </summary>
        static SimpleJSON.JSONNode FilterAdData(SimpleJSON.JSONNode adData, string adType)
        {
            // A begin or end date equal to this text means no bound on that side. Other values are
            // parsed and compared with the local clock.
            string emptyDate = "0000-00-00 00:00:00";
            DateTime nowDateTime = System.DateTime.Now;
            // The loop walks backwards so that Remove(i) shifts only entries that have already
            // been checked.
            for (int i = adData.Childs.Count() - 1; i >= 0; i--)
            {
                string beginDate = adData[i]["begin_date"].Value;
                string endDate = adData[i]["end_date"].Value;
                if (beginDate != emptyDate && System.DateTime.Parse(beginDate) > nowDateTime)
                {
                    adData.Remove(i);
                }
                else if (endDate != emptyDate && nowDateTime > System.DateTime.Parse(endDate))
                {
                    adData.Remove(i);
                }
            }
            
            // The "more" type keeps every entry inside its date window and skips all later
            // filters.
            if(adType == "more")
            {
                return adData;
            }
            // "aids" is a comma-separated list. Entries whose "aid" appears in it are dropped,
            // unless their method is "rrw".
            string installedAids = AY_Data.GetString("sys", "aids", string.Empty);
            
            AY_DebugForAY.Log(logTag, "FilterAdData FilterAdData: " + installedAids);
            if (!string.IsNullOrEmpty(installedAids))
            {
                string[] aids = installedAids.Split(',');
                for (int i = adData.Childs.Count() - 1; i >= 0; i--)
                {
                    if(adData[i]["aid"] != null && aids.Contains(adData[i]["aid"].Value) && adData[i]["ad_method"].Value != "rrw")
                    {
                        adData.Remove(i);
                    }
                }
            }

            // For "rate", and for "screen" or "message" when the target type is 1, entries with a
            // positive "reward_count" are removed.
            if(adType == "rate" || (AY_Utils.GetTargetType() == 1 && (adType == "screen" || adType == "message")))
            {
                for (int i = adData.Childs.Count() - 1; i >= 0; i--)
                {
                    if (adData[i]["reward_count"] != null && adData[i]["reward_count"].AsInt > 0)
                    {
                        adData.Remove(i);
                    }
                }
            }

            if (adType == "screen" && IsRemoveAds())
            {
                for (int i = adData.Childs.Count()-1; i >= 0; i--)
                {
                    if(adData[i]["ad_method"].Value != "sas")
                    {
                        adData.Remove(i);
                    }
                }
            }

			// The methods kept for "task" depend on the target type. Type 1 keeps five methods and
			// every other type keeps seven, adding "tap" and "trw".
			if (adType == "task")
            {
                List<string> supportTask;
                if(AY_Utils.GetTargetType() == 1)
                {
                    supportTask = new List<string> { "tvg", "tfs", "tfc", "tfi", "tts" };
                }
                else
                {
                    supportTask = new List<string> { "tap", "trw", "tvg", "tfs", "tfc", "tfi", "tts" };
                }
                for (int i = adData.Childs.Count() - 1; i >= 0; i--)
                {
                    if(!supportTask.Contains(adData[i]["ad_method"].Value))
                    {
                        adData.Remove(i);
                    }
                }
            }

            return adData;
        } 

        /// <summary>
        /// Drops, in place, the entries that IsShowInLocal rejects for the tag, and sums the
        /// priorities of the rest. It then makes a weighted pick and returns null when nothing is
        /// left or every priority is 0.
        /// </summary>
        static SimpleJSON.JSONNode GetRandomAd(SimpleJSON.JSONNode adsData, string adTag)
        {
            if (adsData == null || adsData.Childs.Count() <= 0)
            {
                return null;
            }
            int totalPriority = 0;
            for (int i = adsData.Childs.Count() - 1; i >= 0; i--)
            {
                if (IsShowInLocal(adsData[i], adTag))
                {
                    totalPriority += adsData[i]["priority"].AsInt;
                }
                else
                {
                    adsData.Remove(i);
                }
            }

            if (totalPriority == 0)
            {
                return null;
            }

            // mRandom is 1..total and the subtraction loop stops at the entry whose running sum
            // first reaches it.
            int mRandom = UnityEngine.Random.Range(1, totalPriority + 1);

            

            // For example, with remaining priorities 2 and 3, a draw of 1–2 falls to 0 or below on
            // the first entry, and a draw of 3–5 on the second. Entries with priority 0 are never
            // picked unless they come after the matching entry.
            foreach (SimpleJSON.JSONNode adData in adsData.Childs)
            {
                mRandom -= adData["priority"].AsInt;
                if (mRandom <= 0)
                {
                    return adData;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty "loc" never matches, "*" matches every tag, and otherwise the tag must equal
        /// one of the '|'-separated names. For example, "menu|pause" matches "pause" but not
        /// "paus".
        /// </summary>
        static bool IsShowInLocal(SimpleJSON.JSONNode data, string adTag)
        {
            if(string.IsNullOrEmpty(data["loc"].Value))
            {
                return false;
            }
            if (data["loc"].Value == "*")
            {
                return true;
            }

            var locStringList = data["loc"].Value.Split('|');
            if (locStringList.Contains(adTag))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Starts from the filtered copy for the type and applies the per-ad rest times to any
        /// entry that has a record in "screen_showed". Entries shown or clicked too recently are
        /// dropped. Records whose rest times have passed are deleted, so the entry counts as never
        /// shown until it is recorded again.
        /// </summary>
        static SimpleJSON.JSONNode GetAvailableAdData(string adType)
        {
            SimpleJSON.JSONNode availableAdData = GetAdData(adType);
            if (availableAdData == null || availableAdData.Childs.Count() <= 0)
            {
                return null;
            }

            // Show and click records are keyed by "adid" and shared by every type that records
            // into "screen_showed". Without any records, all entries are returned unchanged.
            SimpleJSON.JSONNode adShowed = AY_Data.GetJsonNode("sys", "screen_showed");
            if(adShowed == null || adShowed.Childs.Count() <= 0)
            {
                AY_DebugForAY.Log(logTag, "GetAvailableAdData availableAdData: " + availableAdData.ToString());
                return availableAdData;
            }
            AY_DebugForAY.Log(logTag, "GetAvailableAdData availableAdData: " + availableAdData.ToString() + " adShowed: " + adShowed.ToString());
            for (int i = availableAdData.Childs.Count() - 1; i >= 0; i--)
            {
                string adId = availableAdData[i]["adid"].Value;
                if (adShowed[adId] != null)
                {
                    int adTime = adShowed[adId]["time"].AsInt;
                    int adClickTime = adShowed[adId]["click_time"].AsInt;
                    // A missing rest time is written as 0 on the copied entry, which makes that
                    // half of the check always pass.
                    if(availableAdData[i]["ad_interval"] == null)
                    {
                        availableAdData[i]["ad_interval"].AsInt = 0;
                    }
                    if (availableAdData[i]["ad_interval_c"] == null)
                    {
                        availableAdData[i]["ad_interval_c"].AsInt = 0;
                    }
                    AY_DebugForAY.LogFormat(logTag, "GetAvailableAdData: adid:{0} curTime:{1} adTime:{2} adInterval:{3} adIntervalC:{4}", adId,
                        AY_Utils.GetUtcDtSec(), adTime, availableAdData[i]["ad_interval"], availableAdData[i]["ad_interval_c"]);
                    // Both rest times must have passed. For example, with "ad_interval" at 600 and
                    // a show 300 seconds ago, the entry is dropped even if "ad_interval_c" has
                    // passed.
                    if (AY_Utils.GetUtcDtSec() - adTime >= availableAdData[i]["ad_interval"].AsInt
                        && AY_Utils.GetUtcDtSec() - adClickTime >= availableAdData[i]["ad_interval_c"].AsInt) {
                        adShowed.Remove(adId);
                    }
                    else
                    {
                        availableAdData.Remove(i);
                    }
                }
            }
            // The record node is saved back even when nothing changed, so the deletions made above
            // persist.
            AY_Data.SetJsonNode("sys", "screen_showed", adShowed, true);
            AY_DebugForAY.LogFormat(logTag, "GetAvailableAdData availableAdData: {0}", availableAdData);
            return availableAdData;
        }

        /// <summary>
        /// Keeps only entries whose "ad_method" is one of the given codes, changing the list in
        /// place. An empty or null list gives null, and an empty code list leaves the list as it
        /// is.
        /// </summary>
        static SimpleJSON.JSONNode FilterAdMethod(SimpleJSON.JSONNode adDatas, params string[] adMethods)
        {
            if (adDatas == null || adDatas.Childs.Count() <= 0)
            {
                return null;
            }
            if (adMethods.Length <= 0)
            {
                return adDatas;
            }

            for (int i = adDatas.Childs.Count() - 1; i >= 0; i--)
            {
                if (!adMethods.Contains(adDatas[i]["ad_method"].Value))
                {
                    adDatas.Remove(i);
                }
            }
            return adDatas;
        }

        /// <summary>
        /// Inverse of FilterAdMethod: drops entries whose "ad_method" is one of the given codes, in
        /// place, with the same null and empty rules.
        /// </summary>
        static SimpleJSON.JSONNode RemoveAdMethod(SimpleJSON.JSONNode adDatas, params string[] adMethods)
        {
            if (adDatas == null || adDatas.Childs.Count() <= 0)
            {
                return null;
            }
            if (adMethods.Length <= 0)
            {
                return adDatas;
            }

            for (int i = adDatas.Childs.Count() - 1; i >= 0; i--)
            {
                if (adMethods.Contains(adDatas[i]["ad_method"].Value))
                {
                    adDatas.Remove(i);
                }
            }
            return adDatas;
        }

        /// <summary>
        /// Tags are built from screen names. For example, leaving "Home" for "Shop" requests
        /// "Home_o" and then "Shop_i". Each request passes through AdTagShouldShow on its own.
        /// </summary>
        public static void ShowInterstitialOnScreen(string fromScreen, string toScreen)
        {
            if (!string.IsNullOrEmpty(fromScreen))
            {
                AY_AdsUtils.ShowADInterstitial(string.Format("{0}_o", fromScreen));
            }

            if (!string.IsNullOrEmpty(toScreen))
            {
                AY_AdsUtils.ShowADInterstitial(string.Format("{0}_i",  toScreen));
            }
            // The skip window starts only after both requests, so both can show. For the next 50
            // seconds, further "as" requests return 4.
            SkipInterstitial(50f);
        }

        /// <summary>
        /// For example, dialog "Settings" requests "Settings_i" on enter and "Settings_o" on exit.
        /// </summary>
        public static void ShowInterstitialOnDialog(string dialog, bool isEnter)
        {
            if (!string.IsNullOrEmpty(dialog))
            {
                AY_AdsUtils.ShowADInterstitial(string.Format("{0}_{1}", dialog, (isEnter ? "i" : "o")));
            }
        }

        /// <summary>
        /// Checks type "as" for the tag, then draws from the "screen" data after the rest-time
        /// filtering. It picks by tag and priority, and sends the entry to the provider that
        /// matches its method. Methods other than the three handled here are ignored.
        /// </summary>
        public static void ShowADInterstitial(string adTag = "default", string adMethod = null)
        {
            string adType = "as";
            int showRet = AdTagShouldShow(adType, adTag);
            if (showRet == 0)
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitial: should show");
                
                SimpleJSON.JSONNode adAvailableData = GetAvailableAdData("screen");
                // Only the "dpend" tag with "dp_ad" set to 1 may use "sav" entries, and then
                // nothing else. Every other request excludes "sav".
                if (adTag == "dpend" && AY_Data.GetInt("appparams", "dp_ad", 0) == 1)
                {
                    adAvailableData = FilterAdMethod(adAvailableData, "sav");
                }else
                {
                    adAvailableData = RemoveAdMethod(adAvailableData, "sav");
                }


                SimpleJSON.JSONNode choosedAdData = GetRandomAd(adAvailableData, adTag);
                AY_DebugForAY.Log(logTag, "ShowADInterstitial adData: " + (choosedAdData == null ? "null" : choosedAdData.ToString()));
                if (choosedAdData != null && choosedAdData["ad_method"] != null)
                {
                    if (choosedAdData["ad_method"].Value == "sam" || choosedAdData["ad_method"].Value == "scb")
                    {
                        AY_AdsMgr.ShowInterstitial(choosedAdData, adTag);
                    }
                    else if (choosedAdData["ad_method"].Value == "sas")
                    {
                        AY_ScreenAds.ShowInterstitial(choosedAdData, adTag);
                    }
                    else if (choosedAdData["ad_method"].Value == "sav")
                    {
                        AY_AdsMgr.ShowInterstitial(choosedAdData, 'l', adTag);
                    }
                    
                }
            }
            else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowInterstitial: should not show " + adType + " " + adTag + " ret: " + showRet);
            }
        }

        /// <summary>
        /// Checks type "ab", and stamps the last-ad time before choosing. The interval rule then
        /// spaces banner attempts even if no entry is chosen. Only a "bam" entry leads to AY_AdMob
        /// showing the banner.
        /// </summary>
        public static void ShowADBanner(bool isSlience = false, string adTag = "default")
        {
            string adType = "ab";
            int showRet = AdTagShouldShow(adType, adTag);
            if(showRet == 0)
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should show");
                AY_Data.SetInt("sys", string.Format(LAST_AD_TIME_FORMAT, adType), AY_Utils.GetUtcDtSec(), true);
                SimpleJSON.JSONNode adData = bannerAds.GetRandomAd();
                if (adData != null && adData["ad_method"] != null)
                {
                    if (adData["ad_method"].Value == "bam")
                    {
                        AY_AdMob.ShowBanner(isSlience);
                    }
                }
            }
            else
            {
                AY_DebugForAY.Log(logTag, "AY_AdsUtils ShowBanner: should not show " + adType + " " + adTag + " ret: " + showRet);
            }
            
        }
        public static void HideADBanner(bool isSlience = false)
        {
            AY_AdMob.HideBanner(isSlience);
        }

        public static void ResetADBanner()
        {
            AY_AdMob.ResetBanner();
        }

        public static bool IsADBannerAlreadyShow()
        {
            return AY_AdMob.IsBannerAlreadyShow();
        }

        public static bool IsADBannerShow()
        {
            return AY_AdMob.IsBannerShow();
        }

        /// <summary>
        /// Predicts banner visibility without showing anything. It returns false when the banner
        /// height is above the limit, keeps the current state for "keep", returns false for "hide",
        /// and for "show" or other modes returns true if the banner is up or would pass
        /// AdTagShouldShow.
        /// </summary>
        public static bool IsADBannerWillShow(ADBannerMode adBannerMode, float maxAdBannerHeight = 1920f, string adTag = "default")
        {
            if (GetADBannerHeight() > maxAdBannerHeight) {
                return false;
            }
            switch (adBannerMode)
            {
                case ADBannerMode.keep:
                    return IsADBannerShow();
                case ADBannerMode.hide:
                    return false;
                case ADBannerMode.show:
                default:
                    if (IsADBannerShow())
                    {
                        return true;
                    }
                    else
                    {
                        // This call is not read-only. It can advance the "ab" tag counter, so
                        // predicting also moves the show rhythm on.
                        return AY_AdsUtils.AdTagShouldShow("ab", adTag) == 0;
                    }
                    
            }           
        }

        public static float GetADBannerHeight()
        {
            return AY_AdMob.GetSmartAdBannerHeightPx();
        }

        /// <summary>
        /// Current overlay style. It is set by SetAdBannerButtonSytle, or taken from AY_BaseGameApp
        /// on first use.
        /// </summary>
        static AY_AdBannerBGStyle currentAdBannerBGStyle = null;
        static AY_AdBannerButtonStyle currentAdBannerButtonStyle = null;
        public static void ShowADBannerButton()
        {
            if(currentAdBannerButtonStyle == null)
            {
                currentAdBannerButtonStyle = AY_BaseGameApp.GetAdBannerButtonStyle();
            }
            ShowADBannerButton(currentAdBannerButtonStyle);
        }

        /// <summary>
        /// Overlay button built once and then reused. adBannerWhiteSprite is created once when a
        /// style has no sprite.
        /// </summary>
        static GameObject adBannerButton;
        static Sprite adBannerWhiteSprite;
        /// <summary>
        /// Shows the overlay only when the style allows it, the banner is loading and the banner is
        /// showing. Otherwise it hides the overlay. Each call restyles the overlay even if it
        /// already exists.
        /// </summary>
        public static void ShowADBannerButton(AY_AdBannerButtonStyle adBannerButtonStyle)
        {
            if (adBannerButtonStyle.isShow && AY_AdMob.IsBannerLoading() && AY_AdMob.IsBannerShow())
            {
                if (AY_RalbeVex.GetAYCanvas() != null)
                {
                    if (adBannerButton == null)
                    {
                        adBannerButton = new GameObject("ADBannerButton", typeof(RectTransform), typeof(Image), typeof(Button));

                        adBannerButton.transform.SetParent(AY_RalbeVex.GetAYCanvas().transform, false);
                        var adBannerButtonTransform = adBannerButton.GetComponent<RectTransform>();
                        adBannerButtonTransform.localScale = Vector3.one;
                        // The anchors stretch the button across the bottom edge of the canvas,
                        // pivoted at its bottom centre. The height is the banner height converted
                        // for the canvas, so the button covers the banner area.
                        adBannerButtonTransform.anchorMin = new Vector2(0, 0);
                        adBannerButtonTransform.anchorMax = new Vector2(1, 0);
                        adBannerButtonTransform.offsetMin = new Vector2(0, adBannerButtonTransform.offsetMin.y);
                        adBannerButtonTransform.offsetMax = new Vector2(0, adBannerButtonTransform.offsetMax.y);
                        adBannerButtonTransform.pivot = new Vector2(0.5f, 0);
                        adBannerButtonTransform.anchoredPosition = new Vector2(adBannerButtonTransform.anchoredPosition.x, 0);
                        adBannerButtonTransform.sizeDelta = new Vector2(adBannerButtonTransform.sizeDelta.x, AY_AdMob.GetSmartAdBannerHeightPx(AY_RalbeVex.GetAYCanvas().GetComponent<RectTransform>()));

                        adBannerButton.GetComponent<Button>().onClick.AddListener(AY_BaseGameApp.OnADBannerButtonClickInter);
                        adBannerButton.GetComponent<Button>().transition = Selectable.Transition.None;

                        GameObject textObj = new GameObject("Text", typeof(RectTransform), typeof(Text));
                        textObj.transform.SetParent(adBannerButton.transform, false);
                        RectTransform textRect = textObj.GetComponent<RectTransform>();
                        textRect.anchorMin = new Vector2(0, 0);
                        textRect.anchorMax = new Vector2(1, 1);
                        textRect.offsetMin = new Vector2(0, 0);
                        textRect.offsetMax = new Vector2(0, 0);
                        Text textComponent = textObj.GetComponent<Text>();
                        textComponent.alignment = TextAnchor.MiddleCenter;
                        textComponent.resizeTextForBestFit = true;
                    }

                    if (adBannerButton != null)
                    {
                        if (adBannerButtonStyle.sprite == null)
                        {
                            // Without a sprite a 1x1 white sprite, made once, is used so the image
                            // colour alone fills the overlay.
                            if (adBannerWhiteSprite == null)
                            {
                                adBannerWhiteSprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 1, 1), Vector2.zero);
                            }
                            adBannerButton.GetComponent<Image>().sprite = adBannerWhiteSprite;
                            adBannerButton.GetComponent<Image>().type = UnityEngine.UI.Image.Type.Simple;
                        }
                        else
                        {
                            adBannerButton.GetComponent<Image>().sprite = adBannerButtonStyle.sprite;
                            adBannerButton.GetComponent<Image>().type = adBannerButtonStyle.imageType;
                        }
                        adBannerButton.GetComponent<Image>().color = adBannerButtonStyle.color;

                        // A style without a font falls back to the built-in Arial font. The text
                        // scales down to fit, up to the style's text size.
                        Text textComponent = adBannerButton.GetComponentInChildren<Text>();
                        textComponent.font = adBannerButtonStyle.textFont == null ? Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font : adBannerButtonStyle.textFont;
                        textComponent.color = adBannerButtonStyle.textColor;
                        textComponent.text = adBannerButtonStyle.text;
                        textComponent.resizeTextMaxSize = adBannerButtonStyle.textSize;
                        adBannerButton.SetActive(true);

                        // The button is moved to the end of the canvas children so that it draws
                        // above the other UI.
                        adBannerButton.transform.SetAsLastSibling();
                    }
                }
            }
            else
            {
                HideADBannerButton();
            }
        }

        public static void SetAdBannerBGSytle (AY_AdBannerBGStyle adBannerBGStyle)
        {
            AY_ADBannerBG.SetADBannerBGStyle(adBannerBGStyle);
        }

        /// <summary>
        /// The style is stored before showing, so the next ShowADBannerButton call without
        /// arguments reuses it.
        /// </summary>
        public static void SetAdBannerButtonSytle(AY_AdBannerButtonStyle adBannerButtonStyle)
        {
            currentAdBannerButtonStyle = adBannerButtonStyle;
            ShowADBannerButton();
        }

        public static void HideADBannerButton()
        {
            if (adBannerButton != null)
            {
                adBannerButton.SetActive(false);
            }
        }

        /// <summary>
        /// Returns false while a purchase is in progress. It returns true if a dialog is already
        /// open, without opening another. Otherwise it opens a dialog from the "message" data and
        /// returns true only if an entry passed the "ams" check and the tag filter.
        /// </summary>
        public static bool ShowMessageBox(string adTag = "default")
        {
            if (AY_IAPMgr.IsPurchaseBusying())
            {
                AY_DebugForAY.Log(logTag, "ShowMessageBox: return purshasing");
                return false;
            }
            
            if (adAlertDialogCount > 0)
            {
                AY_DebugForAY.Log(logTag, "ShowMessageBox: return adAlertDialogCount > 0");
                return true;
            }
            string adType = "ams";
            int showRet = AdTagShouldShow(adType, adTag);
            if (showRet == 0)
            {
                SimpleJSON.JSONNode mAvailableAdData = GetAvailableAdData("message");
                SimpleJSON.JSONNode mAdData = GetRandomAd(mAvailableAdData, adTag);
                if (mAdData != null)
                {
                    AY_DebugForAY.Log(logTag, "ShowMessageBox " + mAdData.ToString());
                    ShowAdAlertDialog(mAdData, adTag);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the title, content and button texts from "msg", with empty text for missing
        /// fields. It pauses the game, counts and records the dialog, then opens it. Button 2's
        /// text and action are passed before button 1's.
        /// </summary>
        private static void ShowAdAlertDialog(SimpleJSON.JSONNode adData, string adTag)
        {
            SimpleJSON.JSONNode messageData = adData["msg"];
            string mTitle = string.Empty;
            if (messageData["title"] != null)
            {
                mTitle = messageData["title"].Value;
            }
            string mContent = string.Empty;
            if (messageData["content"] != null)
            {
                mContent = messageData["content"].Value;
            }
            string button1Title = string.Empty;
            if (messageData["button1_title"] != null)
            {
                button1Title = messageData["button1_title"].Value;
            }
            string button2Title = string.Empty;
            if (messageData["button2_title"] != null)
            {
                button2Title = messageData["button2_title"].Value;
            }
            // The action opens the app link for the given aid with "adid" set to "0", and records
            // the click against the shown entry first.
            System.Action<string> installApp = delegate (string aid)
            {
                AY_DebugForAY.Log(logTag, "AY_RalbeVex updateApp action");
                Dictionary<string, string> tDict = new Dictionary<string, string>();
                tDict.Add("adid", "0");
                tDict.Add("aid", aid);
                tDict.Add("ad_method", string.Empty);
                RecordMessageAdClicked(adData, adTag);
                AY_Utils.OpenAdUrl(tDict);
            };
            System.Action OnButton1ClickAdd = null;
            System.Action OnButton2ClickAdd = null;
            // A command of the form "installapp,X" makes the button open app X. Any other command
            // leaves the button with only the closing action.
            if (messageData["button1_cmd"] != null && messageData["button1_cmd"].Value.Split(',')[0] == "installapp")
            {
                OnButton1ClickAdd = () => installApp(messageData["button1_cmd"].Value.Split(',')[1]);
            }
            if (messageData["button2_cmd"] != null && messageData["button2_cmd"].Value.Split(',')[0] == "installapp")
            {
                OnButton2ClickAdd = () => installApp(messageData["button2_cmd"].Value.Split(',')[1]);
            }
            
            // Every button closes the dialog the same way, by resuming the "game" pause source and
            // lowering the open-dialog count.
            System.Action OnButtonClickAdd = delegate ()
            {
                ResumeGame();
                adAlertDialogCount--;
            };
            // Adding to a null delegate gives just the closing action, so both buttons always
            // resume the game and lower the count.
            OnButton1ClickAdd += OnButtonClickAdd;
            OnButton2ClickAdd += OnButtonClickAdd;
            PauseGame();
            adAlertDialogCount++;
            RecordMessageAdShowed(adData, adTag);

            AY_Utils.OpenAlertDialogNoBlod(mTitle, mContent, button2Title, button1Title, OnButton2ClickAdd, OnButton1ClickAdd);
        }

        public static void ShowRewardAd(System.Action<int> callback)
        {
            AY_RewardAds.ShowRewardAd(callback);
        }

        /// <summary>
        /// Builds a reward item from "reward_var" and the "rv_reward" count. It returns null when
        /// no variable name is configured.
        /// </summary>
        public static SimpleJSON.JSONNode GetRewardAdData()
        {
            string varName = AY_Data.GetString("appparams", "reward_var", string.Empty);
            if (!string.IsNullOrEmpty(varName))
            {
                var value = SimpleJSON.JSONNode.Parse("{}");
                value["item_id"] = varName;
                value["item_count"].AsInt = AY_Data.GetInt("appparams", "rv_reward", 0);
                return value;
            }
            return null;
        }

        #endregion

        #region 广告数据设置接口

        /// <summary>
        /// Null becomes an empty object, which is written to the file. SetAdsPriorityData replaces
        /// the cache only for data with entries, so an empty write leaves the current cache in
        /// memory.
        /// </summary>
        public static void SetAdsData(SimpleJSON.JSONNode adsData)
        {
            if(adsData == null)
            {
                adsData = SimpleJSON.JSONNode.Parse("{}");
            }
            AY_File.WriteToFile(AY_AdsUtils.adsFilePath, adsData.ToString(), true);
            SetAdsPriorityData(adsData);
        }

        /// <summary>
        /// Returns the cached value for a top-level key, or an empty string when nothing is cached
        /// or the key is missing.
        /// </summary>
        public static string GetAdsData(string key)
        {
            if(adsJsonData != null && adsJsonData[key] != null)
            {
                return adsJsonData[key].Value;
            }
            return string.Empty;
        }
        #endregion

        #region 广告统计接口
        public static void RecordScreenAdShowed(SimpleJSON.JSONNode adData, string adProvider, string adTag)
        {
            AY_AdsUtils.RecordAdShowed("as", adData);
            AY_GTA.TrackeventAdView("screen", adProvider, adTag);
        }

        public static void RecordScreenAdClicked(SimpleJSON.JSONNode adData, string adProvider, string adTag)
        {
            AY_AdsUtils.RecordAdClicked(adData);
            AY_GTA.TrackeventAdClick("screen", adProvider, adTag);
        }

        public static void RecordMessageAdShowed(SimpleJSON.JSONNode adData, string adTag)
        {
            AY_AdsUtils.RecordAdShowed("ams", adData);
            AY_GTA.TrackeventAdView("message", adData == null || adData["ad_method"] == null ? string.Empty : adData["ad_method"].Value, adTag);
        }

        public static void RecordMessageAdClicked(SimpleJSON.JSONNode adData, string adTag)
        {
            AY_AdsUtils.RecordAdClicked(adData);
            AY_GTA.TrackeventAdClick("message", adData == null || adData["ad_method"] == null ? string.Empty : adData["ad_method"].Value, adTag);
        }

        public static void RecordReardVideoAdShowed(string adProvider, string adTag)
        {
            AY_GTA.TrackeventAdView("reward_video", adProvider, adTag);
        }

        /// <summary>
        /// Stamps the show time and increments "num" in the ad's record, creating the record node
        /// if needed, then saves the whole node back. A null entry records nothing.
        /// </summary>
        static void RecordAdShowed(string adType, SimpleJSON.JSONNode adData)
        {
            if (adData == null)
            {
                return;
            }
            SimpleJSON.JSONNode adShowed = AY_Data.GetJsonNode("sys", "screen_showed");
            if (adShowed == null)
            {
                adShowed = SimpleJSON.JSONNode.Parse("{}");
            }
            string adId = adData["adid"].Value;
            if (adShowed[adId] == null)
            {
                adShowed[adId] = SimpleJSON.JSONNode.Parse("{}");
            }
            adShowed[adId]["time"].AsInt = AY_Utils.GetUtcDtSec();

            // The first show starts "num" at 1, and each later show adds 1, until
            // GetAvailableAdData deletes the record.
            if (adShowed[adId]["num"] != null)
            {
                adShowed[adId]["num"].AsInt += 1;
            }
            else
            {
                adShowed[adId]["num"].AsInt = 1;
            }
            AY_Data.SetJsonNode("sys", "screen_showed", adShowed, true);
        }

        static void RecordAdClicked(SimpleJSON.JSONNode adData)
        {
            if (adData == null)
            {
                return;
            }
            SimpleJSON.JSONNode adShowed = AY_Data.GetJsonNode("sys", "screen_showed");
            if (adShowed == null)
            {
                adShowed = SimpleJSON.JSONNode.Parse("{}");
            }
            string adId = adData["adid"].Value;
            if (adShowed[adId] == null)
            {
                adShowed[adId] = SimpleJSON.JSONNode.Parse("{}");
            }
            // Only the click time is stored; GetAvailableAdData checks it against "ad_interval_c".
            adShowed[adId]["click_time"].AsInt = AY_Utils.GetUtcDtSec();
            AY_Data.SetJsonNode("sys", "screen_showed", adShowed, true);
        }
        #endregion

        /// <summary>
        /// Load order: the data passed in, then the file saved by SetAdsData, then the bundled
        /// "AdsData/ads_&lt;store target&gt;_&lt;device&gt;" resource. The bundled resource is used
        /// only when the file yields nothing.
        /// </summary>
        static void SetAdsPriorityData(SimpleJSON.JSONNode adsData = null)
        {
            if(adsData == null)
            {
                string adsDataStr = AY_File.ReadFromFile(AY_AdsUtils.adsFilePath);
                adsData = AY_Utils.GetJsonMap(adsDataStr, true);
                if (adsData == null || adsData.Count <= 0)
                {
                    string mTarget = AY_Utils.GetStoreTarget();
                    string mDevice = AY_Utils.GetDevice();
                    string resPath = string.Format("AdsData/ads_{0}_{1}", mTarget, mDevice);
                    adsDataStr = AY_File.ReadFromResources(resPath);
                    adsData = SimpleJSON.JSONNode.Parse(adsDataStr);
                }
            }
            // Only non-empty data replaces the cache. The banner section below is applied
            // separately whenever it is present.
            if (adsData != null && adsData.Count > 0) {
                adsJsonData = adsData;
                AY_DebugForAY.Log(logTag, "SetAdsPriorityData: " + adsData.ToString());
            }
            if (adsData != null && adsData["banner"] != null)
            {
                bannerAds.SetAdsData(adsData["banner"]);
            }
        }

        /// <summary>
        /// Uses the part of the type before the first '-'. For example, "as-2" and "as" both give
        /// "as_default".
        /// </summary>
        static string GetAdTagDefault(string adType)
        {
            return adType.Split('-')[0] + "_default";
        }
    }
}

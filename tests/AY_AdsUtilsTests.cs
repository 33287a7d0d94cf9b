/*
 * Tests drive the AY_AdsUtils ad helpers inside a scene that the static constructor builds once.
 * Before each test, the instance constructor resets the saved "sys" and "appparams" values, the
 * AdMob banner flags and the interstitial skip, then loads the shipped phone ad data. Helpers
 * build JSON ad entries, replace the ad data and capture Console output, because most checks read
 * the log lines that providers, GTA tracking and Application.OpenURL write. Dialog tests pump
 * AY_Helper.Update by hand through WaitForDialog. Parallel runs are turned off for the assembly
 * because every test shares the same static library state, scene and console writer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using System.Threading;
using AYUI.UIFrame;
using RalbeVex.Private;
using RalbeVex.Public;
using SimpleJSON;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Game app that counts banner-button taps, so a test can check that a tap on the overlay reaches
/// the game's override.
/// </summary>
public class TestGameApp : AY_BaseGameApp
{
    /// <summary>
    /// This is never reset and the app is shared by all tests, so the expected count of 1 holds
    /// only while a single test taps the overlay.
    /// </summary>
    public int clicks;

    protected override void OnADBannerButtonClick()
    {
        clicks++;
    }
}

/// <summary>
/// The library keeps static state: the scene is built once, and each test starts from the same values.
/// </summary>
public class AY_AdsUtilsTests
{
    /// <summary>
    /// Every Entry uses this as its begin and end date. The GetAdData test keeps entries that carry
    /// it, so it sets no date limit.
    /// </summary>
    const string NoDate = "0000-00-00 00:00:00";
    static readonly TestGameApp app;
    static readonly Transform canvas;

    /// <summary>
    /// The saved data folder is deleted first so that files from earlier runs, such as ads.jsn,
    /// cannot feed into Init. The view manager must exist before ShowScreen, and the game app is
    /// created only once a home screen is showing.
    /// </summary>
    static AY_AdsUtilsTests()
    {
        Directory.Delete(Application.persistentDataPath, true);
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("ViewManager", typeof(AY_ViewManager));
        AY_ViewManager.main.ShowScreen(new GameObject("HomeScreen"));
        app = new GameObject("GameApp", typeof(TestGameApp)).GetComponent<TestGameApp>();
        canvas = AY_RalbeVex.GetAYCanvas().transform;
    }

    /// <summary>
    /// xUnit creates a new instance for every test, so this runs before each one.
    /// SkipInterstitial(0f) clears any skip window that a test left behind; the AdTagShouldShow
    /// test shows that SkipInterstitial() turns "as" into code 4. SetAdsData also saves to ads.jsn,
    /// so this rewrites that file each time.
    /// </summary>
    public AY_AdsUtilsTests()
    {
        AY_Data.SetInt("sys", "is_removeads", 0, false);
        AY_Data.SetJsonNode("sys", "aids", string.Empty, false);
        AY_Data.SetJsonNode("sys", "screen_showed", JSONNode.Parse("{}"), false);
        // -1 turns these checks off. The AdTagShouldShow test shows that positive as_until and
        // as_interval values give codes 6 and 7.
        foreach (string key in new[] { "as_until", "as_interval", "ab_interval", "resume_interval" })
        {
            AY_Data.SetInt("appparams", key, -1, false);
        }
        // With a value of 1, the default tag of each type passes on every call, so tests start
        // from code 0.
        foreach (string key in new[] { "as_default", "ams_default", "ab_default" })
        {
            AY_Data.SetInt("appparams", key, 1, false);
        }
        // 0 keeps level tags from being held back; the level-3 case sets 3 to get code 9.
        AY_Data.SetInt("appparams", "as_default_until", 0, false);
        AY_Data.SetInt("appparams", "dp_ad", 0, false);
        AY_AdMob.isBannerShow = false;
        AY_AdMob.isBannerLoaded = false;
        AY_AdsUtils.SkipInterstitial(0f);
        AY_AdsUtils.SetAdsData(JSONNode.Parse(AY_File.ReadFromResources("AdsData/ads_google_phone")));
    }

    /// <summary>
    /// Builds one entry with priority 1 and loc "*". Any text in more must begin with a comma.
    /// Tests pass keys such as loc or priority again and rely on the later value winning: for
    /// example, Entry("x","sam",",\"loc\":\"\"") makes x match no tag.
    /// </summary>
    static string Entry(string adid, string adMethod, string more = "")
    {
        return "{\"adid\":\"" + adid + "\",\"ad_method\":\"" + adMethod + "\",\"priority\":1,\"loc\":\"*\",\"begin_date\":\"" + NoDate + "\",\"end_date\":\"" + NoDate + "\"" + more + "}";
    }

    /// <summary>
    /// Replaces the whole ad data with a single type, so entries loaded by the constructor no
    /// longer take part.
    /// </summary>
    static void SetAds(string type, params string[] entries)
    {
        AY_AdsUtils.SetAdsData(JSONNode.Parse("{\"" + type + "\":[" + string.Join(",", entries) + "]}"));
    }

    /// <summary>
    /// Joins the adid values in list order, for example "now,rw". A null list from GetAdData would
    /// throw, so tests check null lists with Assert.Null instead.
    /// </summary>
    static string Ids(JSONNode ads)
    {
        return string.Join(",", ads.Childs.Select(ad => ad["adid"].Value));
    }

    /// <summary>
    /// The old writer is put back in finally, so a throwing action cannot leave later tests writing
    /// into a discarded StringWriter.
    /// </summary>
    static string Output(System.Action action)
    {
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(console);
        }
        return output.ToString();
    }

    static string TextOf(Transform parent, string path)
    {
        // A wrong path makes Find return null, and the test then fails with a
        // NullReferenceException.
        return parent.Find(path).gameObject.GetComponent<Text>().text;
    }

    static void Tap(Transform parent, string path)
    {
        // onClick is invoked directly, so the tap needs no EventSystem or pointer input.
        parent.Find(path).gameObject.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Sends Update frames as the engine does until the message dialog is open or the time is up.
    /// </summary>
    static Transform WaitForDialog(float seconds)
    {
        // The do-while always runs at least one frame, so WaitForDialog(0f) checks exactly one
        // Update. The 10 ms sleep lets real time pass for the library's own delays.
        float end = Time.realtimeSinceStartup + seconds;
        do
        {
            Thread.Sleep(10);
            Object.FindObjectsOfType<AY_Helper>()[0].SendMessage("Update");
        }
        while (canvas.Find("AlertDialog") == null && Time.realtimeSinceStartup < end);
        // Returns null when the time runs out without a dialog.
        return canvas.Find("AlertDialog");
    }

    [Fact]
    public void Init_ReadsSavedDataElseShippedAndShowsMessageAdsAtStartAndOnResume()
    {
        // Screen data holding 900 is set and ads.jsn is deleted, so the next assert shows that
        // Start loads the shipped data (201,202) and not what was in memory.
        SetAds("screen", Entry("900", "sam"));
        File.Delete(Application.persistentDataPath + "/ads.jsn");
        app.SendMessage("Start");
        Assert.Equal("201,202", Ids(AY_AdsUtils.GetAdData("screen")));
        // No dialog after one frame, but one within two seconds: the start message is delayed.
        Assert.Null(WaitForDialog(0f));
        Transform dialog = WaitForDialog(2f);
        Assert.Equal("New puzzle game", TextOf(dialog, "Title"));
        Tap(dialog, "Button1");
        Assert.Null(canvas.Find("AlertDialog"));
        Assert.Equal(1f, Time.timeScale);

        AY_Helper helper = Object.FindObjectsOfType<AY_Helper>()[0];
        // With a resume interval of 1000, pausing and resuming still logs the resume tag but opens
        // no dialog within 0.7 s; with -1 below, a dialog does open.
        AY_Data.SetInt("appparams", "resume_interval", 1000, false);
        string output = Output(() =>
        {
            helper.SendMessage("OnApplicationPause", true);
            helper.SendMessage("OnApplicationPause", false);
        });
        Assert.Contains("tag: resume", output);
        Assert.Null(WaitForDialog(0.7f));

        AY_Data.SetInt("appparams", "resume_interval", -1, false);
        helper.SendMessage("OnApplicationPause", true);
        helper.SendMessage("OnApplicationPause", false);
        Tap(WaitForDialog(1f), "Button1");

        // A saved ads.jsn takes precedence over the shipped data when Init runs, so only 901 is
        // listed.
        AY_File.WriteToFile("/ads.jsn", "{\"screen\":[" + Entry("901", "sas") + "]}", true);
        AY_AdsUtils.Init();
        Assert.Equal("901", Ids(AY_AdsUtils.GetAdData("screen")));
    }

    [Fact]
    public void PauseGame_StopsTimeAndInputUntilEverySourceResumes()
    {
        EventSystem eventSystem = EventSystem.current;
        // Starting from 0.5 rather than 1 shows that resuming restores the earlier scale.
        Time.timeScale = 0.5f;
        AY_AdsUtils.PauseGame();
        // Two sources pause the game, the unnamed one and "dialog", so after only the first
        // ResumeGame time stays at 0.
        AY_AdsUtils.PauseGame("dialog");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(eventSystem.enabled);
        // Clearing current shows that the final resume puts the same EventSystem back.
        EventSystem.current = null;

        AY_AdsUtils.ResumeGame();
        Assert.Equal(0f, Time.timeScale);
        AY_AdsUtils.ResumeGame("dialog");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(eventSystem.enabled);
        Assert.Same(eventSystem, EventSystem.current);
        // Time.timeScale is global, so it is reset for later tests.
        Time.timeScale = 1f;
    }

    [Fact]
    public void AdTagShouldShow_GivesEachReasonCode()
    {
        // as_every2 = 2 lets the tag through on every second call: the first call returns 1 and
        // the second returns 0.
        AY_Data.SetInt("appparams", "as_every2", 2, false);
        Assert.Equal(1, AY_AdsUtils.AdTagShouldShow("as", "every2"));
        Assert.Equal(0, AY_AdsUtils.AdTagShouldShow("as", "every2"));

        AY_Data.SetInt("sys", "is_removeads", 1, false);
        // A purchase blocks the banner type ab (2) but not ams (0).
        Assert.Equal(2, AY_AdsUtils.AdTagShouldShow("ab", "default"));
        Assert.Equal(0, AY_AdsUtils.AdTagShouldShow("ams", "default"));
        AY_Data.SetInt("sys", "is_removeads", 0, false);

        AY_Share.isBusying = true;
        Assert.Equal(3, AY_AdsUtils.AdTagShouldShow("at", "default"));
        AY_Share.isBusying = false;

        // A skip blocks as (4) but not at (0). SkipInterstitial(0f) then ends the skip.
        AY_AdsUtils.SkipInterstitial();
        Assert.Equal(4, AY_AdsUtils.AdTagShouldShow("as", "default"));
        Assert.Equal(0, AY_AdsUtils.AdTagShouldShow("at", "default"));
        AY_AdsUtils.SkipInterstitial(0f);

        AY_AdsMgr.isInterstitialShow = true;
        Assert.Equal(5, AY_AdsUtils.AdTagShouldShow("as", "default"));
        AY_AdsMgr.isInterstitialShow = false;

        AY_Data.SetInt("appparams", "as_until", 100000, false);
        // A positive as_until gives 6, and debug_no_first_seconds_as = 0 lifts it. Both keys go
        // back to -1 afterward.
        Assert.Equal(6, AY_AdsUtils.AdTagShouldShow("as", "default"));
        AY_Data.SetInt("sys", "debug_no_first_seconds_as", 0, false);
        Assert.Equal(0, AY_AdsUtils.AdTagShouldShow("as", "default"));
        AY_Data.SetInt("sys", "debug_no_first_seconds_as", -1, false);
        AY_Data.SetInt("appparams", "as_until", -1, false);

        AY_Data.SetInt("appparams", "as_interval", 100, false);
        // The last as show is stamped as now, so an interval of 100 seconds gives 7.
        AY_Data.SetInt("sys", "last_ad_as_time", AY_Utils.GetUtcDtSec(), false);
        Assert.Equal(7, AY_AdsUtils.AdTagShouldShow("as", "default"));
        AY_Data.SetInt("appparams", "as_interval", -1, false);

        // A type with no settings, such as ax, gives 8.
        Assert.Equal(8, AY_AdsUtils.AdTagShouldShow("ax", "default"));

        // "level-3" has no value of its own: it counts and waits under the type default's keys.
        AY_Data.SetInt("sys", "as_default_times", 1, false);
        // Each call adds one to as_default_times, which goes from 1 to 4 over three calls. The
        // first two return 9 and the third returns 0.
        AY_Data.SetInt("appparams", "as_default_until", 3, false);
        Assert.Equal(9, AY_AdsUtils.AdTagShouldShow("as", "level-3"));
        Assert.Equal(9, AY_AdsUtils.AdTagShouldShow("as", "level-3"));
        Assert.Equal(0, AY_AdsUtils.AdTagShouldShow("as", "level-3"));
        Assert.Equal(4, AY_Data.GetInt("sys", "as_default_times", 0));
    }

    [Fact]
    public void ShowADInterstitial_HandsAWeightedPickToItsProvider()
    {
        // All three entries have equal priority. Seed 1 makes the twenty picks repeatable: a goes
        // to AY_AdsMgr, b goes to AY_ScreenAds and c is never handed out while dp_ad is 0.
        SetAds("screen", Entry("a", "sam"), Entry("b", "sas"), Entry("c", "sav"));
        UnityEngine.Random.InitState(1);
        string output = Output(() =>
        {
            for (int i = 0; i < 20; i++)
            {
                AY_AdsUtils.ShowADInterstitial("dpend");
            }
        });
        Assert.Contains("AY_AdsMgr ShowInterstitial adid: a ad_method: sam tag: dpend", output);
        Assert.Contains("AY_ScreenAds ShowInterstitial adid: b ad_method: sas tag: dpend", output);
        Assert.DoesNotContain("adid: c", output);

        // With dp_ad = 1, the sav entry c is passed to AY_AdsMgr through its 'l' call.
        AY_Data.SetInt("appparams", "dp_ad", 1, false);
        Assert.Contains("AY_AdsMgr ShowInterstitial 'l' adid: c ad_method: sav tag: dpend", Output(() => AY_AdsUtils.ShowADInterstitial("dpend")));
    }

    [Fact]
    public void ShowADInterstitial_PicksOnlyEntriesShownAtTheTag()
    {
        // loc holds tags separated by '|'. An empty loc matches nothing, so shop_i picks y and
        // level-1 picks no entry at all.
        SetAds("screen", Entry("x", "sam", ",\"loc\":\"\""), Entry("y", "sam", ",\"loc\":\"home_o|shop_i\""));
        Assert.Contains("adid: y", Output(() => AY_AdsUtils.ShowADInterstitial("shop_i")));
        Assert.DoesNotContain("ShowInterstitial adid", Output(() => AY_AdsUtils.ShowADInterstitial("level-1")));
    }

    [Fact]
    public void ShowInterstitialOnScreen_TriesBothTransitionsThenSkips()
    {
        string output = Output(() =>
        {
            // A screen change tries the old screen's "_o" tag and then the new screen's "_i" tag.
            // The dialog's pause_o then gets 4, the skip code, so the screen interstitial left a
            // skip behind.
            AY_AdsUtils.ShowInterstitialOnScreen("home", "shop");
            AY_AdsUtils.ShowInterstitialOnDialog("pause", false);
        });
        Assert.Contains("tag: home_o", output);
        Assert.Contains("tag: shop_i", output);
        Assert.Contains("should not show as pause_o ret: 4", output);
    }

    [Fact]
    public void ShowMessageBox_PausesUntilATapAndInstallOpensTheLink()
    {
        // The dialog pauses time. A second call still returns true but does not add a second
        // AlertDialog.
        Assert.True(AY_AdsUtils.ShowMessageBox("m5"));
        Transform dialog = canvas.Find("AlertDialog");
        Assert.Equal("Try our new puzzle game, free.", TextOf(dialog, "Content"));
        Assert.Equal("Later", TextOf(dialog, "Button1/Text"));
        Assert.Equal("Install", TextOf(dialog, "Button2/Text"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AY_AdsUtils.ShowMessageBox("m5"));
        Assert.Single(Object.FindObjectsOfType<RectTransform>(), t => t.gameObject.name == "AlertDialog");

        // Install opens the tracking link with the entry's aid as ta, logs a message click for m5,
        // closes the dialog and restores time.
        string output = Output(() => Tap(dialog, "Button2"));
        Assert.Contains("Application.OpenURL https://links.example/l/?", output);
        Assert.Contains("&ta=com.example.puzzle&", output);
        Assert.Contains("AY_GTA TrackeventAdClick message mas m5", output);
        Assert.Null(canvas.Find("AlertDialog"));
        Assert.Equal(1f, Time.timeScale);

        AY_IAPMgr.isPurchaseBusying = true;
        // While a purchase is running, no message box opens and the call returns false.
        Assert.False(AY_AdsUtils.ShowMessageBox("m5"));
        AY_IAPMgr.isPurchaseBusying = false;
    }

    [Fact]
    public void ShowADBanner_ShowsAPickAtItsIntervalAndReportsItsState()
    {
        // b0 has priority 0 and is never picked; the log shows b1. The 0 stamp puts the last
        // banner far enough back for the 100-second interval to pass.
        SetAds("banner", Entry("b0", "bam", ",\"priority\":0"), Entry("b1", "bam"));
        AY_Data.SetInt("appparams", "ab_interval", 100, false);
        AY_Data.SetInt("sys", "last_ad_ab_time", 0, false);
        Assert.Contains("GetRandomAd retAdData: {\"adid\":\"b1\"", Output(() => AY_AdsUtils.ShowADBanner()));
        Assert.True(AY_AdsUtils.IsADBannerShow());
        // IsADBannerShow follows the request; IsADBannerAlreadyShow also needs AdMob to have
        // loaded the banner.
        Assert.False(AY_AdsUtils.IsADBannerAlreadyShow());
        AY_AdMob.isBannerLoaded = true;
        Assert.True(AY_AdsUtils.IsADBannerAlreadyShow());
        Assert.Equal(AY_AdMob.bannerHeightPx, AY_AdsUtils.GetADBannerHeight());
        Assert.True(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.keep));
        Assert.False(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.hide));
        Assert.False(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.show, 100f));

        AY_AdsUtils.HideADBanner();
        Assert.False(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.keep));
        Assert.False(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.show));
        // The first show stamped the banner time, so within the 100-second interval a new show
        // does nothing. With -1, show mode reports true again.
        AY_AdsUtils.ShowADBanner();
        Assert.False(AY_AdsUtils.IsADBannerShow());
        AY_Data.SetInt("appparams", "ab_interval", -1, false);
        Assert.True(AY_AdsUtils.IsADBannerWillShow(ADBannerMode.show));

        AY_AdsUtils.ShowADBanner();
        // ResetADBanner leaves the banner reported as not shown.
        AY_AdsUtils.ResetADBanner();
        Assert.False(AY_AdsUtils.IsADBannerShow());
    }

    [Fact]
    public void ShowADBannerButton_CoversAShownBannerAndATapReachesTheGame()
    {
        app.adBannerButtonStyle.isShow = true;
        app.adBannerButtonStyle.text = "No ads";
        AY_AdsUtils.ShowADBanner();
        AY_AdsUtils.ShowADBannerButton();
        Transform overlay = canvas.Find("ADBannerButton");
        Assert.True(overlay.gameObject.activeSelf);
        Assert.Equal("No ads", TextOf(overlay, "Text"));
        // The overlay takes the AdMob banner height so that it covers the banner.
        Assert.Equal(AY_AdMob.bannerHeightPx, overlay.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        Tap(canvas, "ADBannerButton");
        Assert.Equal(1, app.clicks);
        // A default style hides the overlay.
        AY_AdsUtils.SetAdBannerButtonSytle(new AY_AdBannerButtonStyle());
        Assert.False(overlay.gameObject.activeSelf);

        // The background also takes the banner height and the style's color.
        AY_AdsUtils.SetAdBannerBGSytle(new AY_AdBannerBGStyle { isShow = true, color = Color.white });
        GameObject background = canvas.Find("ADBannerBG").gameObject;
        Assert.True(background.activeSelf);
        Assert.Equal(1f, background.GetComponent<Image>().color.r);
        Assert.Equal(AY_AdMob.bannerHeightPx, background.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void OpenAdUrl_OpensTheTrackingLinkWithDeviceAndAdValues()
    {
        // appcfg aid becomes fa, the host app, and the entry's aid becomes ta, the target. The
        // device id and model are URI-escaped in the query, and the adid and ad_method are
        // appended as ad and am.
        AY_Data.SetJsonNode("appcfg", "aid", "com.example.host", false);
        string output = Output(() => AY_AdsUtils.OpenAdUrl(JSONNode.Parse(Entry("202", "sas", ",\"aid\":\"com.example.puzzle\""))));
        Assert.Contains("Application.OpenURL https://links.example/l/?d=" + System.Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier)
            + "&ad=202&t=0&m=" + System.Uri.EscapeDataString(SystemInfo.deviceModel) + "&dv=0&fa=com.example.host&ta=com.example.puzzle&am=sas", output);
    }

    [Fact]
    public void CreateSprite_TakesTheImageSize()
    {
        // The sprite's rect takes the pixel size of the decoded image, which the asserts give as 3
        // by 2.
        Sprite sprite = AY_AdsUtils.CreateSprite(System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
        Assert.Equal(3f, sprite.rect.width);
        Assert.Equal(2f, sprite.rect.height);
    }

    [Fact]
    public void GetAdData_DropsEntriesOutOfDateInstalledOrNotForThePlatform()
    {
        // Expected filtering in screen: old has ended, soon has not begun, inst's aid is in the
        // installed list, and now and rw remain. rate keeps only r2 (rrw) even though its aid is
        // installed. task keeps only tap and tvg. more keeps m1 despite its installed aid and
        // drops the expired m2.
        AY_AdsUtils.SetAdsData(JSONNode.Parse("{\"screen\":[" + string.Join(",",
            Entry("old", "sam", ",\"end_date\":\"2000-01-01 00:00:00\""), Entry("soon", "sam", ",\"begin_date\":\"2099-01-01 00:00:00\""),
            Entry("now", "sam", ",\"begin_date\":\"2000-01-01 00:00:00\",\"end_date\":\"2099-01-01 00:00:00\""),
            Entry("inst", "sam", ",\"aid\":\"com.a\""), Entry("rw", "sas", ",\"reward_count\":5"))
            + "],\"rate\":[" + Entry("r1", "sam", ",\"reward_count\":5") + "," + Entry("r2", "rrw", ",\"aid\":\"com.a\"")
            + "],\"task\":[" + Entry("t1", "tap") + "," + Entry("t2", "tvg") + "," + Entry("t3", "sam")
            + "],\"more\":[" + Entry("m1", "sam", ",\"aid\":\"com.a\"") + "," + Entry("m2", "sam", ",\"end_date\":\"2000-01-01 00:00:00\"") + "]}"));
        AY_Data.SetJsonNode("sys", "aids", "com.a,com.b", false);
        Assert.Equal("now,rw", Ids(AY_AdsUtils.GetAdData("screen")));
        Assert.Equal("r2", Ids(AY_AdsUtils.GetAdData("rate")));
        Assert.Equal("t1,t2", Ids(AY_AdsUtils.GetAdData("task")));
        Assert.Equal("m1", Ids(AY_AdsUtils.GetAdData("more")));
        // A type missing from the data yields null, not an empty list.
        Assert.Null(AY_AdsUtils.GetAdData("banner"));

        AY_Data.SetInt("sys", "is_removeads", 1, false);
        // After a purchase, only the entry with a reward_count stays in screen.
        Assert.Equal("rw", Ids(AY_AdsUtils.GetAdData("screen")));
        AY_Data.SetInt("sys", "is_removeads", 0, false);
        // On iPhone, sas drops out of screen and tap drops out of task.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal("now", Ids(AY_AdsUtils.GetAdData("screen")));
        Assert.Equal("t2", Ids(AY_AdsUtils.GetAdData("task")));
        Application.platform = RuntimePlatform.Android;
    }

    [Fact]
    public void SetAdsData_SavesAndUsesTheDataAndNullKeepsIt()
    {
        AY_AdsUtils.SetAdsData(JSONNode.Parse("{\"ver\":\"7\",\"screen\":[" + Entry("s1", "sam") + "]}"));
        Assert.Equal("7", AY_AdsUtils.GetAdsData("ver"));
        // A missing key reads as an empty string.
        Assert.Equal(string.Empty, AY_AdsUtils.GetAdsData("none"));
        Assert.Contains("\"ver\":\"7\"", AY_File.ReadFromFile("/ads.jsn"));

        // Null writes "{}" to ads.jsn but keeps the data in memory.
        AY_AdsUtils.SetAdsData(null);
        Assert.Equal("{}", AY_File.ReadFromFile("/ads.jsn"));
        Assert.Equal("7", AY_AdsUtils.GetAdsData("ver"));
    }

    [Fact]
    public void RecordScreenAd_KeepsRecordsThatHoldAdsBackForTheirIntervals()
    {
        // v has ad_interval, which waits after a show, and c has ad_interval_c, which waits after
        // a click. Both are 600 seconds, so neither can be picked right after the records below.
        SetAds("screen", Entry("v", "sam", ",\"ad_interval\":600"), Entry("c", "sas", ",\"ad_interval_c\":600"));
        JSONNode ads = AY_AdsUtils.GetAdData("screen");
        string output = Output(() =>
        {
            AY_AdsUtils.RecordScreenAdShowed(ads[0], "admob", "level-1");
            AY_AdsUtils.RecordScreenAdShowed(ads[0], "admob", "level-1");
            AY_AdsUtils.RecordScreenAdClicked(ads[1], "self", "level-1");
            AY_AdsUtils.RecordReardVideoAdShowed("admob", "bonus");
        });
        Assert.Contains("AY_GTA TrackeventAdView screen admob level-1", output);
        Assert.Contains("AY_GTA TrackeventAdClick screen self level-1", output);
        Assert.Contains("AY_GTA TrackeventAdView reward_video admob bonus", output);
        JSONNode records = AY_Data.GetJsonNode("sys", "screen_showed");
        // Showing twice counts num up to 2, and a click stamps click_time with the current UTC
        // seconds.
        Assert.Equal(2, records["v"]["num"].AsInt);
        Assert.InRange(AY_Utils.GetUtcDtSec() - records["c"]["click_time"].AsInt, 0, 1);
        Assert.DoesNotContain("ShowInterstitial adid", Output(() => AY_AdsUtils.ShowADInterstitial("level-1")));

        // Moving v's show time back 601 seconds, past its 600-second interval, lets v be picked
        // again. Its record is gone afterward.
        records["v"]["time"].AsInt = AY_Utils.GetUtcDtSec() - 601;
        AY_Data.SetJsonNode("sys", "screen_showed", records, false);
        Assert.Contains("adid: v", Output(() => AY_AdsUtils.ShowADInterstitial("level-1")));
        Assert.True(AY_Data.GetJsonNode("sys", "screen_showed")["v"] == null);
    }

    [Fact]
    public void ShowRewardAd_CallsBackAndGetRewardAdDataNamesTheReward()
    {
        int code = -1;
        // The callback runs before the call returns, here with result 0.
        AY_AdsUtils.ShowRewardAd(result => code = result);
        Assert.Equal(0, code);

        AY_Data.SetJsonNode("appparams", "reward_var", "coin", false);
        AY_Data.SetInt("appparams", "rv_reward", 5, false);
        // The reward is built from reward_var as item_id and rv_reward as item_count. An empty
        // reward_var gives null.
        Assert.Equal("{\"item_id\":\"coin\",\"item_count\":5}", AY_AdsUtils.GetRewardAdData().ToString());
        AY_Data.SetJsonNode("appparams", "reward_var", string.Empty, false);
        Assert.Null(AY_AdsUtils.GetRewardAdData());
    }

    [Fact]
    public void IsRemoveAds_ReadsThePurchase()
    {
        // The constructor sets is_removeads to 0, so no purchase is recorded at the start.
        Assert.False(AY_AdsUtils.IsRemoveAds());
        AY_Data.SetInt("sys", "is_removeads", 1, false);
        Assert.True(AY_AdsUtils.IsRemoveAds());
    }
}

// The start: plays the engine's part and a game's part around the ads library. It builds the little
// scene the library needs in code, sends Start, Update and OnApplicationPause as Unity would, and then
// calls the library as a game does.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Threading;
using RalbeVex.Public;
using AYUI.UIFrame;

/// <summary>
/// A minimal game app that only fills in the overlay style and answers the overlay tap.
/// </summary>
public class ExampleGameApp : AY_BaseGameApp
{
    protected override void Awake()
    {
        // This records the object as the instance that AY_BaseGameApp's static methods read;
        // without it they find no instance.
        base.Awake();
        // Awake runs as the component is attached, before Send("Start") reaches Start and
        // AY_AdsUtils.Init, so the style is already set by then.
        adBannerButtonStyle.isShow = true;
        adBannerButtonStyle.text = "Tap to remove ads";
    }

    protected override void OnADBannerButtonClick()
    {
        Debug.Log("Game: the banner overlay was tapped");
    }
}

public static class Program
{
    public static void Main()
    {
        Debug.Log("== Scene: an event system, a view manager showing HomeScreen, the game's app");
        new GameObject("EventSystem", typeof(EventSystem));
        // Its Awake runs inside this constructor and sets AY_ViewManager.main, which the next line
        // needs.
        new GameObject("ViewManager", typeof(AY_ViewManager));
        AY_ViewManager.main.ShowScreen(new GameObject("HomeScreen"));
        new GameObject("GameApp", typeof(ExampleGameApp));
        // The remote parameters a server would send.
        AY_Data.SetInt("appparams", "as_default", 1, false);
        // With isSave false these values stay in AY_Data's cached section and nothing is written
        // to a file.
        AY_Data.SetInt("appparams", "ams_default", 1, false);
        AY_Data.SetInt("appparams", "ab_default", 1, false);

        Debug.Log("== Engine: Start, then frames until the message ad opens 1 s later");
        Send("Start");
        // TapDialog looks the dialog up by name, so the dialog must exist by the time these frames
        // end.
        RunFrames(1.2f);
        TapDialog("Button2");

        Debug.Log("== Engine: the app is suspended for a little over a second, then resumed");
        Send("OnApplicationPause", true);
        // Thread.Sleep does not stop realtimeSinceStartup, so the library sees a pause of about
        // 1.1 s.
        Thread.Sleep(1100);
        Send("OnApplicationPause", false);
        RunFrames(0.7f);
        TapDialog("Button1");

        Debug.Log("== Game: the banner, its overlay and background, a level-end interstitial");
        AY_AdsUtils.ShowADBanner();
        Debug.Log("Game: banner shown " + AY_AdsUtils.IsADBannerShow() + ", height " + AY_AdsUtils.GetADBannerHeight());
        AY_AdsUtils.ShowADBannerButton();
        Transform canvas = AY_RalbeVex.GetAYCanvas().transform;
        Debug.Log("Game: overlay \"" + canvas.Find("ADBannerButton/Text").gameObject.GetComponent<Text>().text + "\"");
        // Invoking onClick stands for a tap, since no input system runs here.
        canvas.Find("ADBannerButton").gameObject.GetComponent<Button>().onClick.Invoke();
        AY_AdsUtils.SetAdBannerBGSytle(new AY_AdBannerBGStyle { isShow = true });
        Debug.Log("Game: banner background shown " + canvas.Find("ADBannerBG").gameObject.activeSelf);
        AY_AdsUtils.ShowADInterstitial("level-3");
    }

    /// <summary>
    /// Sends a message to every GameObject of the scene, as the engine does.
    /// </summary>
    static void Send(string message, object value = null)
    {
        // FindObjectsOfType<Transform> yields one transform per active object, so each active
        // object gets the message once and each inactive one gets none.
        foreach (Transform transform in Object.FindObjectsOfType<Transform>())
        {
            transform.SendMessage(message, value);
        }
    }

    static void RunFrames(float seconds)
    {
        // Update is sent about every 16 ms of real time, so 1.2 s gives roughly 70 frames, and
        // fewer if frames take longer.
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            Send("Update");
            Thread.Sleep(16);
        }
    }

    static void TapDialog(string button)
    {
        Transform dialog = AY_RalbeVex.GetAYCanvas().transform.Find("AlertDialog");
        Debug.Log("Dialog: \"" + TextOf(dialog, "Title") + "\" \"" + TextOf(dialog, "Content") + "\" [" + TextOf(dialog, "Button1/Text") + "] [" + TextOf(dialog, "Button2/Text") + "], time scale " + Time.timeScale);
        Debug.Log("Player taps [" + TextOf(dialog, button + "/Text") + "]");
        // The listener destroys the dialog before it runs the button's action, so a later
        // TapDialog finds only a newly opened dialog.
        dialog.Find(button).gameObject.GetComponent<Button>().onClick.Invoke();
        Debug.Log("Dialog closed, time scale " + Time.timeScale);
    }

    static string TextOf(Transform dialog, string path)
    {
        return dialog.Find(path).gameObject.GetComponent<Text>().text;
    }
}

/*
 * Static helpers for clock and device queries, query strings, JSON parsing, and a two-button alert
 * dialog built from plain GameObjects on the AY canvas. OpenAdUrl turns a string dictionary into a
 * JSON object and passes it to AY_AdsUtils.OpenAdUrl. Each dialog button first destroys the whole
 * dialog and then runs the caller's action, if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace RalbeVex.Public
{
    public class AY_Utils
    {
        public static int GetUtcDtSec()
        {
            // Seconds since the Unix epoch, narrowed to int.
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static int GetPlaySeconds()
        {
            // The value is truncated, so 3.9 s of play gives 3.
            return (int)Time.realtimeSinceStartup;
        }

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// 1 on iOS, else 0.
        /// </summary>
        public static int GetTargetType()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 0;
        }

        public static string GetStoreTarget()
        {
            return GetTargetType() == 1 ? "apple" : "google";
        }

        /// <summary>
        /// 1 for a tablet, a screen whose long side is under 1.6 times its short side, else 0.
        /// </summary>
        public static int GetDeviceType()
        {
            float longSide = Math.Max(Screen.width, Screen.height);
            float shortSide = Math.Min(Screen.width, Screen.height);
            // For 1080×1920, 1920 < 1728 is false, so the device is a phone. For 1536×2048, 2048 <
            // 2457.6 is true, so it is a tablet.
            return longSide < shortSide * 1.6f ? 1 : 0;
        }

        public static string GetDevice()
        {
            return GetDeviceType() == 1 ? "pad" : "phone";
        }

        public static string ArrayToUrlValuePair(Dictionary<string, string> dict)
        {
            // Keys and values are percent-escaped, so {"a b": "x&y"} gives "a%20b=x%26y". Pairs
            // follow the dictionary's enumeration order.
            return string.Join("&", dict.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value)));
        }

        /// <summary>
        /// With isCatch, text that is not JSON gives null instead of an error.
        /// </summary>
        public static JSONNode GetJsonMap(string json, bool isCatch)
        {
            // The when filter leaves exceptions uncaught when isCatch is false, so the caller gets
            // the parse error.
            try
            {
                return JSONNode.Parse(json);
            }
            catch (Exception) when (isCatch)
            {
                return null;
            }
        }

        public static void OpenAdUrl(Dictionary<string, string> dict)
        {
            // Every value is stored as a JSON string, numeric ones included.
            JSONNode adData = JSONNode.Parse("{}");
            foreach (KeyValuePair<string, string> pair in dict)
            {
                adData[pair.Key] = pair.Value;
            }
            AY_AdsUtils.OpenAdUrl(adData);
        }

        /// <summary>
        /// A dialog on the AY canvas; a tap on either button closes it and runs that button's action.
        /// </summary>
        public static void OpenAlertDialogNoBlod(string title, string content, string button1Title, string button2Title, Action onButton1, Action onButton2)
        {
            // Lookups of the dialog depend on the child names Title, Content, Button1 and Button2,
            // and on each button's Text child.
            GameObject dialog = new GameObject("AlertDialog", typeof(RectTransform));
            dialog.transform.SetParent(AY_RalbeVex.GetAYCanvas().transform, false);
            AddDialogText(dialog.transform, "Title", title);
            AddDialogText(dialog.transform, "Content", content);
            AddDialogButton(dialog, "Button1", button1Title, onButton1);
            AddDialogButton(dialog, "Button2", button2Title, onButton2);
        }

        private static void AddDialogText(Transform parent, string name, string text)
        {
            GameObject textObj = new GameObject(name, typeof(RectTransform), typeof(Text));
            textObj.transform.SetParent(parent, false);
            textObj.GetComponent<Text>().text = text;
        }

        private static void AddDialogButton(GameObject dialog, string name, string title, Action onClick)
        {
            GameObject buttonObj = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            buttonObj.transform.SetParent(dialog.transform, false);
            AddDialogText(buttonObj.transform, "Text", title);
            // The dialog is destroyed before the action runs, so the action can open a new dialog
            // without the old one still on the canvas. A null action only closes the dialog.
            buttonObj.GetComponent<Button>().onClick.AddListener(() =>
            {
                UnityEngine.Object.Destroy(dialog);
                if (onClick != null)
                {
                    onClick();
                }
            });
        }
    }
}

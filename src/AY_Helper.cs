/*
 * Lazily creates one component on its own object, kept across scene loads, and uses its frames as
 * a timer. PerformWithDelay stamps each action with a due time on the real-time clock, which
 * Time.timeScale does not affect. OnApplicationPause passes its flag to the listeners added with
 * AddOnSystem, in the order they were added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    /// <summary>
    /// Runs delayed actions from Update and hands OnApplicationPause to its listeners; made on first use.
    /// </summary>
    public class AY_Helper : MonoBehaviour
    {
        private static AY_Helper instance;
        private List<KeyValuePair<float, Action>> delayedActions = new List<KeyValuePair<float, Action>>();
        private Action<bool> onSystem;

        private static AY_Helper GetInstance()
        {
            if (instance == null)
            {
                GameObject helperObj = new GameObject("AY_Helper");
                instance = helperObj.AddComponent<AY_Helper>();
                DontDestroyOnLoad(helperObj);
            }
            return instance;
        }

        public static void PerformWithDelay(float seconds, Action action)
        {
            GetInstance().delayedActions.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + seconds, action));
        }

        public static void AddOnSystem(Action<bool> listener)
        {
            GetInstance().onSystem += listener;
        }

        private void Update()
        {
            float now = Time.realtimeSinceStartup;
            // Due actions are taken out before any of them runs, so an action queued with delay 0
            // from inside one runs on the next frame. For example, at now 5.0 actions due at 4.9
            // and 5.0 run, and one due at 5.1 waits.
            List<KeyValuePair<float, Action>> dueActions = delayedActions.FindAll(a => a.Key <= now);
            delayedActions.RemoveAll(a => a.Key <= now);
            foreach (KeyValuePair<float, Action> dueAction in dueActions)
            {
                dueAction.Value();
            }
        }

        private void OnApplicationPause(bool isPause)
        {
            if (onSystem != null)
            {
                onSystem(isPause);
            }
        }
    }
}

// Stand-in for the Umeng analytics plug-in: each call is a log line with its arguments. The online
// parameters are the ones the host was given (none by default).
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly Dictionary<string, string> OnlineConfig = new Dictionary<string, string>();
        public static string AppKey = "";
        public static string ChannelId = "";

        /// <summary>
        /// The key and channel are ignored: they are neither logged nor kept in AppKey or
        /// ChannelId.
        /// </summary>
        public static void onResume(string appKey, string channelId) => Engine.Write("Umeng.Analytics.onResume");
        public static void onPause() => Engine.Write("Umeng.Analytics.onPause");
        public static void onKillProcess() => Engine.Write("Umeng.Analytics.onKillProcess");
        public static void UpdateOnlineConfig() => Engine.Write("Umeng.Analytics.UpdateOnlineConfig");
        public static string GetConfigParamForKey(string key) => OnlineConfig.TryGetValue(key, out string v) ? v : "";
    }

    public static class GA
    {
        public enum PaySource { 移动通信 }

        public static void StartLevel(string level) => Engine.Write("Umeng.GA.StartLevel " + level);
        public static void FinishLevel(string level) => Engine.Write("Umeng.GA.FinishLevel " + level);
        public static void FailLevel(string level) => Engine.Write("Umeng.GA.FailLevel " + level);
        public static void Use(string item, int amount, float price) => Engine.Write("Umeng.GA.Use " + item + " " + amount + " " + price);
        public static void Buy(string item, int amount, float price) => Engine.Write("Umeng.GA.Buy " + item + " " + amount + " " + price);
        public static void Pay(float cash, PaySource source, string item, int amount, float price) =>
            Engine.Write("Umeng.GA.Pay " + cash + " " + source + " " + item + " " + amount + " " + price);
    }
}

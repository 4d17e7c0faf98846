// Stand-in for the ShareSDK social sharing plug-in. The social service is not rebuilt: the setup calls
// are kept, and a share logs the post it was handed and answers through its callback: Success with the
// post as share info, or Fail with error_code and error_msg when there is no content.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, WeChat, WeChatMoments, WeChatFavorites, WeChatTimeline }
    public enum ResponseState { Begin, Success, Fail, Cancel }
    public enum MenuArrowDirection { Up, Down, Left, Right, Any }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public class ShareSDK : MonoBehaviour
    {
        public static string callbackObjectName, appKey;
        public static readonly Dictionary<PlatformType, Hashtable> platformConfigs = new Dictionary<PlatformType, Hashtable>();

        public static void setCallbackObjectName(string objectName) => callbackObjectName = objectName;
        public static void open(string key) { appKey = key; platformConfigs.Clear(); }
        public static void setPlatformConfig(PlatformType type, Hashtable config) => platformConfigs[type] = config;

        public static void showShareMenu(PlatformType[] types, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler) =>
            shareContent(PlatformType.SinaWeibo, content, resultHandler);

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            string text = content?["content"] as string;
            Engine.Write("ShareSDK: share to " + type + ": " + text);
            if (string.IsNullOrEmpty(text))
                resultHandler(ResponseState.Fail, type, null, new Hashtable { { "error_code", 1 }, { "error_msg", "no content" } }, true);
            else
                resultHandler(ResponseState.Success, type, content, null, true);
        }
    }
}

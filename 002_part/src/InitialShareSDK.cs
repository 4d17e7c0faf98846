/*
 * Sets up the ShareSDK sharing library when the component starts and logs the outcome of
 * authorization and user-info requests. Awake caches the ShareSDK component from the same object.
 * Start then opens the SDK with an app key and registers settings per platform. The two result
 * handlers print success, failure details or cancellation.
 */
using System;
using System.Collections;
using cn.sharesdk.unity3d;
using UnityEngine;

[Serializable]
public class InitialShareSDK : MonoBehaviour
{
    public ShareSDK ShareSDK;

    public virtual void Awake()
    {
        this.ShareSDK = (ShareSDK)this.GetComponent("ShareSDK");
    }

    public new virtual void Start()
    {
        this.InitShareSDK();
    }

    public new virtual void InitShareSDK()
    {
        Debug.Log("InitShareSDK");
        // Names the object that SDK callbacks are addressed to.
        ShareSDK.setCallbackObjectName("Main Camera");
        ShareSDK.open("YOUR_SHARESDK_APP_KEY");
        Hashtable hashtable2 = new Hashtable();
        hashtable2.Add("app_key", "YOUR_WEIBO_APP_KEY");
        hashtable2.Add("app_secret", "YOUR_WEIBO_APP_SECRET");
        hashtable2.Add("redirect_uri", "http://www.sharesdk.cn");
        ShareSDK.setPlatformConfig(PlatformType.SinaWeibo, hashtable2);
        Hashtable hashtable3 = new Hashtable();
        hashtable3.Add("app_id", "YOUR_WECHAT_APP_ID");
        // One WeChat settings table is shared by the chat, moments and favorites platforms.
        ShareSDK.setPlatformConfig(PlatformType.WeChat, hashtable3);
        ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, hashtable3);
        ShareSDK.setPlatformConfig(PlatformType.WeChatFavorites, hashtable3);
    }

    public new virtual void AuthResultHandler(ResponseState state, PlatformType type, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            MonoBehaviour.print("success !");
        }
        else if (state == ResponseState.Fail)
        {
            // On failure the error table is read for its error_code and error_msg entries; a
            // missing entry prints as empty text.
            MonoBehaviour.print(("fail! error code = " + error["error_code"] + "; error msg = ") + error["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            MonoBehaviour.print("cancel !");
        }
    }

    public new virtual void GetUserInfoResultHandler(ResponseState state, PlatformType type, Hashtable user, Hashtable error)
    {
        if (state == ResponseState.Success)
        {
            MonoBehaviour.print("get user result :");
            // The user table is serialized to JSON for the log.
            MonoBehaviour.print(MiniJSON.jsonEncode(user));
        }
        else if (state == ResponseState.Fail)
        {
            MonoBehaviour.print(("fail! error code = " + error["error_code"] + "; error msg = ") + error["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            MonoBehaviour.print("cancel !");
        }
    }

    public virtual void Main()
    {
    }
}

/*
 * Keeps the Umeng analytics session across scene loads, starting it in Awake, alternating pause
 * and resume reports on each pause callback, and ending it on quit.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour
{
    /// <summary>
    /// Starts true so the first pause callback reports a pause; the flag flips on every call
    /// whatever the actual pause state.
    /// </summary>
    bool isPause = true;

    void Awake()
    {
        DontDestroyOnLoad(gameObject.transform.gameObject);

        //初始化友盟统计
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        Umeng.Analytics.UpdateOnlineConfig();
    }

    /// <summary>
    /// 应用程序暂停时，回调该函数
    /// </summary>
    void OnApplicationPause()
    {
        
        if(isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }

        isPause = !isPause;
    }

    /// <summary>
    /// 应用程序退出时，回调该函数
    /// </summary>
    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}

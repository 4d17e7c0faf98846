/*
 * Checks the game's outside services through the test host's fakes: SMS billing, the purchase
 * callbacks, ShareSDK sharing, the ad switch, analytics events, the leaderboard back ends and the
 * test-tools dialog. Most tests reach a menu or a race through Play, then call the purchase or
 * share handlers directly or tap buttons. They check PlayerPrefs and the engine log. The billing
 * fake answers unpaid, so every grant here comes from calling purchaseSucceeded by hand.
 */
using System;
using System.Collections;
using System.Linq;
using cn.sharesdk.unity3d;
using Host;
using RollerRally;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 14, 17, 18, 28–30: purchases, sharing, ads, analytics, leaderboards, test tools.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// Looked up on every access, so it finds the Menu of the scene loaded last.
        /// </summary>
        static Menu Menu => GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Menu>();

        [Fact]
        public void Purchases_go_to_the_sms_billing_which_answers_unpaid_and_nothing_is_granted()
        {
            var play = Play.Racing("Level_1.1");
            // Dying on the spikes opens the reborn pay dialog. Confirming sends the purchase,
            // marks the game as purchasing, and the unpaid answer in the next frame clears that
            // flag.
            play.Do("enter Spikes", "wait 0.5");
            string log = play.Do("tap payRebornDlg/confirmBtn");
            Assert.Contains("SwarmConnectLearderboard.purchase, item=Reborn", log);
            Assert.Contains("Buy(Reborn)", log);
            Assert.True(Play.Game.isPurchasing);
            Assert.Contains("Menu.purchaseFailed", play.Do("wait 0.1"));
            Assert.False(Play.Game.isPurchasing);
            // After the failed purchase time runs again, but no reborn is granted and the player
            // stays dead.
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, PlayerPrefs.GetInt("RebornItem"));
            Assert.True(Play.Player.GetIsDead());
        }

        [Fact]
        public void Purchases_a_paid_answer_grants_what_the_menu_sells()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1");
            // Each paid item grants its pack: 3 boosts, 3 teleports, 2 shields, 1 reborn, plus the
            // unlock flags. The menu's store labels and the sold-out price refresh at once.
            foreach (string item in new[] { "Boost", "Teleport", "Shield", "Reborn", "TimeMode", "RemoveAd", "Arnie" })
                Menu.purchaseSucceeded(item);
            Assert.Equal(3, PlayerPrefs.GetInt("BoostItem"));
            Assert.Equal(3, PlayerPrefs.GetInt("TeleportItem"));
            Assert.Equal(2, PlayerPrefs.GetInt("ShieldItem"));
            Assert.Equal(1, PlayerPrefs.GetInt("RebornItem"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedTimeMode"));
            Assert.Equal(1, PlayerPrefs.GetInt("AdBeRemoved"));
            Assert.Equal(1, PlayerPrefs.GetInt("ArnieUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("GoodTimeModeHasBeenBought"));
            Assert.Equal("3", Play.Text("storeInfoDlg/boostNum"));
            Assert.Equal("Sold out", Play.Text("GoodArnie/goodPrice"));

            // Buying a level unlocks its whole world: all six keys Level_3.0 to Level_3.5 are set,
            // and world 2 stays locked. The menu stays loaded, and its level buttons switch to the
            // unlocked material.
            Menu.purchaseSucceeded("Level_3.1");
            Assert.All(new[] { 0, 1, 2, 3, 4, 5 }, t => Assert.True(PlayerPrefs.HasKey("Level_3." + t + "Unlocked")));
            Assert.False(PlayerPrefs.HasKey("Level_2.1Unlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("Good3HasBeenBought"));
            play.Do("wait 0.1");
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(Menu.levelButtons[12].GetComponent<LevelButton>().unlockedLevelMat, Menu.levelButtons[12].renderer.material);

            var all = Play.Returning("Menu");
            all.Do("wait 1");
            Menu.purchaseSucceeded("All");
            // "All" unlocks 5 worlds × 6 levels = 30 level keys, always-reborn, time mode and all
            // three characters.
            Assert.Equal(30, Enumerable.Range(1, 5).SelectMany(w => Enumerable.Range(0, 6).Select(t => "Level_" + w + "." + t + "Unlocked")).Count(PlayerPrefs.HasKey));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedAllLevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("AlwaysReborn"));
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedTimeMode"));
            Assert.Equal(3, new[] { "ArnieUnlocked", "OlofUnlocked", "GertieUnlocked" }.Count(k => PlayerPrefs.GetInt(k) == 1));
            Assert.Equal(1, PlayerPrefs.GetInt("GoodAllHasBeenBought"));
        }

        [Fact]
        public void Purchases_a_paid_answer_in_a_race_grants_the_reborn_the_items_and_everything()
        {
            var play = Play.Racing("Level_1.3", () => PlayerPrefs.SetInt("BoostItem", 1));
            play.Do("enter Spikes", "wait 0.5", "tap payRebornDlg/confirmBtn");
            // A paid reborn revives the player at the origin and makes it invincible.
            Play.Game.purchaseSucceeded("Reborn");
            play.Do("wait 0.2");
            Assert.False(Play.Player.GetIsDead());
            Assert.Equal(Vector3.zero, Play.Player.transform.position);
            Assert.True(Play.Player.isInvincible);

            // A boost pack adds 3 to the one saved, so both the label and the pref read 4.
            Play.Game.purchaseSucceeded("Boost");
            Assert.Equal("BoostX4", Play.Text("boostBtn/boostNum"));
            Assert.Equal(4, PlayerPrefs.GetInt("BoostItem"));
            // "AllScene" saves 10 reborns. "All" grants its unlocks and then returns to the menu
            // within 0.1 s.
            Play.Game.purchaseSucceeded("AllScene");
            Assert.Equal(10, PlayerPrefs.GetInt("RebornItem"));
            Play.Game.purchaseSucceeded("All");
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedTimeMode"));
            Assert.Equal(1, PlayerPrefs.GetInt("AlwaysReborn"));
            play.Do("wait 0.1");
            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void Share_is_set_up_and_a_successful_share_unlocks_arnie_once()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1");
            // Opening the menu sets up sharing with the main camera as callback object and four
            // platform configs.
            Assert.Equal("Main Camera", ShareSDK.callbackObjectName);
            Assert.Equal(4, ShareSDK.platformConfigs.Count);
            Assert.Equal("YOUR_WECHAT_APP_ID", ShareSDK.platformConfigs[PlatformType.WeChatFavorites]["app_id"]);

            // The first successful share unlocks Arnie, marks him bought and plays the unlock
            // sound. Later shares on other platforms play no sound, so the unlock happens once.
            string log = play.Do("tap weiboBtn");
            Assert.Contains("ShareSDK: share to SinaWeibo: " + TextManager.Get("shareContent"), log);
            Assert.Equal(1, PlayerPrefs.GetInt("ArnieUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("GoodArnieHasBeenBought"));
            Assert.Contains("characterUnlockSound", log);
            log = play.Do("tap wechatBtn", "tap optionBtn", "wait 1", "tap shareBtn");
            Assert.Contains("ShareSDK: share to WeChatTimeline", log);
            Assert.DoesNotContain("characterUnlockSound", log);

            ((Hashtable)Scenery.Get(Menu, "content"))["content"] = "";
            // With empty share content the share fails and logs the error. The cancel answer logs
            // "cancel !".
            Assert.Contains("fail! error code = 1; error msg = no content", play.Do("tap shareBtn"));
            Menu.ShareResultHandler(ResponseState.Cancel, PlatformType.SinaWeibo, null, null, true);
            Assert.Equal("cancel !", Engine.Log.Last());
        }

        [Fact]
        public void Share_race_results_name_the_level_and_the_position()
        {
            var play = Play.Racing("Level_1.1");
            // Finishing behind one AI racer makes the player 2nd. The results share text is built
            // from the level title and that position.
            play.Do("enter FinishFlag AI1", "enter FinishFlag", "wait 8");
            string log = play.Do("tap resultDlg/shareBtn");
            Assert.Contains("ShareSDK: share to SinaWeibo: " + string.Format(TextManager.Get("shareContent1"), "Sunny Start", "2nd"), log);
            Assert.Equal(1, PlayerPrefs.GetInt("ArnieUnlocked"));

            var lost = Play.Racing("Level_1.1");
            // Finishing behind all three AI racers goes through the fail dialog. Its share uses a
            // second text that carries only the level name.
            lost.Do("enter FinishFlag AI1", "enter FinishFlag AI2", "enter FinishFlag AI3", "enter FinishFlag", "wait 8", "tap failDlg/cancelBtn", "wait 1");
            Assert.Contains(string.Format(TextManager.Get("shareContent2"), "Sunny Start"), lost.Do("tap resultDlg/shareBtn"));
        }

        [Fact]
        public void Ads_with_the_switch_on_the_menu_shows_an_ad_and_the_ad_button_offers_their_removal()
        {
            // The last argument sets the ad switch in the host's configuration. With it on, the
            // menu shows a spot ad and an ad button, and that button opens the remove-ads offer.
            var play = Play.Returning("Menu", null, ("AdSwitch", "1"));
            string log = play.Do("wait 1");
            Assert.Contains("android: currentActivity.showSpot()", log);
            Assert.Contains("shows UI/adBtn", play.Do("screen"));
            play.Do("tap adBtn", "wait 1");
            Assert.Contains("shows UI/removeAdDlg: Remove ads", play.Do("screen"));
            // The unpaid billing answer leaves ads enabled (AdBeRemoved stays 0).
            Assert.Contains("Buy(RemoveAd)", play.Do("tap removeAdDlg/confirmBtn", "wait 0.1"));
            Assert.Equal(0, PlayerPrefs.GetInt("AdBeRemoved"));

            // Once ads are removed, no spot ad is shown, and the ad button opens a web page
            // instead.
            var removed = Play.Returning("Menu", () => PlayerPrefs.SetInt("AdBeRemoved", 1), ("AdSwitch", "1"));
            log = removed.Do("wait 1");
            Assert.DoesNotContain("showSpot", log);
            Assert.Contains("Application.OpenURL http://weibo.com/examplestudio", removed.Do("tap adBtn"));

            // With the switch off, neither the ad nor its button appears.
            var off = Play.Returning("Menu");
            Assert.DoesNotContain("showSpot", off.Do("wait 1"));
            Assert.Null(GameObject.Find("adBtn"));
        }

        [Fact]
        public void Analytics_follow_the_session_the_levels_the_items_and_the_payments()
        {
            // The session is logged with resume on start, pause and resume on app pause, and kill
            // exactly once on quit.
            var play = Play.Returning("Menu");
            Assert.Contains("Umeng.Analytics.onResume", Engine.Log);
            play.Do("wait 0.1");
            Assert.Contains("Umeng.Analytics.onPause", play.Do("pause on"));
            Assert.Contains("Umeng.Analytics.onResume", play.Do("pause off"));
            string log = play.Do("load Level_1.1", "wait 0.1");
            // Level names reach analytics with dots turned to underscores, and the chosen
            // character is logged on load.
            Assert.Contains("Umeng.GA.StartLevel Level_1_1", log);
            Assert.Contains("Lumos.Event Character Selected: 0", log);
            Play.Game.purchaseSucceeded("Shield");
            Assert.Contains("Umeng.GA.Pay 1 移动通信 Shield 2 0.5", Engine.Log);
            log = play.Do("key Space", "wait 3.5", "tap hud/shieldBtn", "enter FinishFlag");
            Assert.Contains("Umeng.GA.Use Shield 1 0.33", log);
            Assert.Contains("Lumos.Event 1st on: Level_1.1", log);
            Assert.Contains("Umeng.GA.FinishLevel Level_1_1", log);
            play.Do("load Menu", "wait 0.1");
            Assert.Single(play.Do("quit").Split('\n'), line => line == "Umeng.Analytics.onKillProcess");
        }

        /// <summary>
        /// The SMS back end starts uninitialized, takes one init and throws ArgumentException on a
        /// second one. The Amazon back end throws on a second init as well. Each back end writes
        /// its calls to the engine log.
        /// </summary>
        [Fact]
        public void Leaderboard_back_ends_log_their_calls_and_the_sms_one_fills_its_ids_once()
        {
            new Play("Splash");
            var sms = new SwarmConnectLeaderboard();
            Assert.False(sms.isInitialized());
            sms.init(1, "key");
            Assert.True(sms.isInitialized());
            Assert.Throws<ArgumentException>(() => sms.init(1, "key"));
            sms.unlockAchievement("3goodlandings");
            Assert.Equal("SwarmConnectLeaderboard.unlockAchievement '3goodlandings'", Engine.Log.Last());
            Assert.False(sms.isLoggedIn());

            var circle = new AmazonCircleLeaderboard();
            circle.init(1, "key");
            Assert.Throws<ArgumentException>(() => circle.init(1, "key"));
            Assert.False(circle.isInitialized());
            circle.sendScore(1, "level1.1times");
            Assert.Equal("GameCircle", Engine.Log.Last());
            new AppleCenterLeaderboard().showAchievements();
            Assert.Equal("GameCenter", Engine.Log.Last());
            var plain = new AbstractLeaderboard();
            Assert.False(plain.isLoggedIn());
            plain.purchase("All");
            Assert.Equal("purchaseTest", Engine.Log.Last());
        }

        [Fact]
        public void Test_tools_dialog_runs_the_actions_it_is_given()
        {
            var play = Play.Returning("Menu");
            var tools = Scenery.Script<TestToolsDlg>("testTools");
            string ran = "";
            // The dialog keeps the three actions it was given, and each button runs its own one,
            // in tap order.
            tools.InitTestToolsDlg(() => ran += "boost ", () => ran += "teleport ", () => ran += "reborn");
            play.Do("tap testTools/AddBoostBtn", "tap testTools/AddTeleportBtn", "tap testTools/AddRebornBtn");
            Assert.Equal("boost teleport reborn", ran);
        }
    }
}

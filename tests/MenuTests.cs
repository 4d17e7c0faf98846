/*
 * Drives the Menu scene through Play, which starts the game from its own fresh data folder with
 * chosen PlayerPrefs, runs host commands such as wait, tap, key, touch, send, load and screen, and
 * returns their joined text log. Each test checks that log, the screen listing (shown objects with
 * their texts joined by " | "), scene objects and the PlayerPrefs left behind. Play.Returning
 * marks today as already played so no daily reward dialog gets in the way; the daily reward tests
 * use Play.With with an earlier last-play day. Every Do call also fails the test if the game
 * threw.
 */
using System;
using System.Linq;
using RollerRally;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 4–13, 15, 16: the menu, the map, levels, characters, the store, rewards.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Looked up anew on every read, so each check sees the camera of whatever scene is loaded
        /// at that moment.
        /// </summary>
        static Transform Camera => GameObject.FindGameObjectWithTag("MainCamera").transform;

        [Fact]
        public void Main_menu_greets_a_returning_player_and_start_opens_the_map_at_the_current_level()
        {
            // A saved current level of 4 should make the map open with the camera at the Level_1.4
            // button.
            var play = Play.Returning("Menu", () => PlayerPrefs.SetInt("CurrentLevel", 4));
            string log = play.Do("wait 1");
            // The pattern accepts any of the four greeting clips, so the test holds whichever one
            // the menu plays.
            Assert.Matches("audio: Main Camera plays (bunny|olaf|gert|arnie)Welcome", log);
            Assert.Contains("shows UI/startBtn", play.Do("screen"));

            log = play.Do("tap startBtn", "wait 1");
            Assert.Contains("audio: music plays mapMusic", log);
            // Only z is compared, to three decimal places; the map pans along z, so the camera's x
            // and y are not checked.
            Assert.Equal(GameObject.Find("Level_1.4").transform.position.z, Camera.position.z, 3);
            string screen = play.Do("screen");
            Assert.Contains("shows UI/mapUI: Select a level", screen);
            Assert.DoesNotContain("startBtn", screen);
            Play.NoExceptions();
        }

        [Fact]
        public void Main_menu_first_visit_ever_pans_the_map_from_the_bottom_to_the_top()
        {
            // No setup action is passed, so the fresh folder holds no saved data; this is a first
            // visit, and the daily reward dialog has to be cancelled before start.
            var play = new Play("Menu");
            play.Do("wait 1", "tap dailyDlg/cancelBtn", "wait 1", "tap startBtn");
            float bottom = GameObject.Find("mapBottom").transform.position.z, top = GameObject.Find("mapTop").transform.position.z;
            Assert.True(Camera.position.z < bottom + 3);
            play.Do("wait 5");
            // Five seconds in, the pan is part way up: at least 20 units clear of both the bottom
            // and the top marker.
            Assert.InRange(Camera.position.z, bottom + 20, top - 20);
            play.Do("wait 5.5");
            // At 10.5 seconds the pan rests 2.75 below mapTop, the same point the drag test
            // reaches at its clamp.
            Assert.Equal(top - 2.75f, Camera.position.z, 2);
        }

        [Fact]
        public void Main_menu_settings_toggle_music_and_sound_options_open_and_escape_steps_back_to_the_quit_dialog()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1", "tap settingBtn", "wait 1");
            Assert.Contains("shows UI/musicBtn", play.Do("screen"));
            // One tap on each button mutes it; both the saved flags and the live AudioSources are
            // checked, the music object for music and the main camera for sound effects.
            play.Do("tap musicBtn", "tap sfxBtn");
            Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic"));
            Assert.Equal(1, PlayerPrefs.GetInt("MuteSound"));
            Assert.True(Play.Get<AudioSource>("music").mute);
            Assert.True(Camera.gameObject.audio.mute);
            play.Do("tap musicBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("MuteMusic"));
            Assert.False(Play.Get<AudioSource>("music").mute);

            // Tapping settingBtn again closes the settings panel before optionBtn opens the option
            // panel, so musicBtn must be gone.
            play.Do("tap settingBtn", "tap optionBtn", "wait 1");
            string screen = play.Do("screen");
            Assert.DoesNotContain("musicBtn", screen);
            Assert.Contains("shows UI/helpBtn", screen);

            // Escape from the option panel opens the quit dialog, and a second Escape closes it
            // back to the main menu.
            play.Do("key Escape", "wait 1");
            Assert.Contains("shows UI/quitDlg: Quit | Do you really want to quit?", play.Do("screen"));
            play.Do("key Escape", "wait 1");
            Assert.Contains("shows UI/startBtn", play.Do("screen"));
        }

        [Fact]
        public void Control_setup_highlights_the_choice_and_confirm_saves_it()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1", "tap settingBtn", "wait 1", "tap controlBtn", "wait 1");
            Assert.Contains("shows UI/controlDlg: One touch | Advanced", play.Do("screen"));
            // Choosing marks the chosen button white and the other gray; the choice is written
            // when confirm is tapped below.
            play.Do("tap controlDlg/advancedBtn");
            Assert.Equal(Color.white, Play.Get<Renderer>("controlDlg/advancedBtn").material.color);
            Assert.Equal(Color.gray, Play.Get<Renderer>("controlDlg/oneTouchBtn").material.color);
            play.Do("tap controlDlg/confirmBtn", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("UseButtonControls"));
            Assert.Contains("shows UI/startBtn", play.Do("screen"));
        }

        [Fact]
        public void Help_shows_twelve_pages_and_wraps_to_the_first()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1", "tap optionBtn", "wait 1", "tap helpBtn", "wait 1");
            // Text keys count from 01 while texture names count from 0, so page 1 pairs
            // instructionsText01 with tutorialTex0.
            Assert.Equal(TextManager.Get("instructionsText01"), Play.Text("helpDlg/info"));
            Assert.Equal("tutorialTex0", Play.Get<Renderer>("helpDlg/pic").material.mainTexture.name);
            play.Do("tap helpDlg/confirmBtn");
            Assert.Equal(TextManager.Get("instructionsText02"), Play.Text("helpDlg/info"));
            Assert.Equal("tutorialTex1", Play.Get<Renderer>("helpDlg/pic").material.mainTexture.name);
            // Ten more taps move from page 2 to page 12, since i runs from 2 to 11; one more tap
            // then wraps to page 1.
            for (int i = 2; i < 12; i++) play.Do("tap helpDlg/confirmBtn");
            Assert.Equal(TextManager.Get("instructionsText12"), Play.Text("helpDlg/info"));
            play.Do("tap helpDlg/confirmBtn");
            Assert.Equal(TextManager.Get("instructionsText01"), Play.Text("helpDlg/info"));
            play.Do("tap helpDlg/cancelBtn", "wait 1");
            Assert.Contains("shows UI/startBtn", play.Do("screen"));
        }

        [Fact]
        public void Credits_close_quit_quits_and_reset_deletes_all_saved_data()
        {
            // A saved BoostItem gives the reset step a key whose removal can be checked.
            var play = Play.Returning("Menu", () => PlayerPrefs.SetInt("BoostItem", 5));
            play.Do("wait 1", "tap optionBtn", "wait 1", "tap infoBtn", "wait 1");
            // The screen listing is one line, so the credits text is compared with its line breaks
            // turned into spaces.
            Assert.Contains("shows UI/creditsDlg: Credits | " + TextManager.Get("creditsMessage").Replace("\n", " "), play.Do("screen"));
            play.Do("tap creditsDlg/confirmBtn", "wait 1");
            Assert.Contains("shows UI/startBtn", play.Do("screen"));

            play.Do("tap settingBtn", "wait 1", "tap resetBtn", "wait 1", "tap resetDlg/confirmBtn", "wait 0.1");
            // Reset removes the key instead of writing zero, and the Menu scene is loaded again.
            Assert.False(PlayerPrefs.HasKey("BoostItem"));
            Assert.Equal("Menu", Application.loadedLevelName);

            // Reset also erased the played-today data set by Play.Returning, so the reloaded menu
            // shows the daily reward dialog again and it is cancelled first.
            string log = play.Do("wait 1", "tap dailyDlg/cancelBtn", "wait 1", "tap optionBtn", "wait 1", "tap quitBtn", "wait 1", "tap quitDlg/confirmBtn");
            Assert.Contains("Application.Quit", log);
            // Quitting is seen as a log line and the engine's QuitRequested flag, and the test
            // goes on running.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Map_buttons_show_saved_medals_and_carrots_and_the_info_panel_counts_them()
        {
            var play = Play.Returning("Menu", () =>
            {
                // Saved values 3, 2 and 1 light star3, star2 and star1, and 0 lights star4 with
                // the flash; Level_1.5 has no key and shows the locked material.
                PlayerPrefs.SetInt("Level_1.1Unlocked", 3);
                PlayerPrefs.SetInt("Level_1.2Unlocked", 2);
                PlayerPrefs.SetInt("Level_1.3Unlocked", 1);
                PlayerPrefs.SetInt("Level_1.4Unlocked", 0);
                PlayerPrefs.SetInt("Level_1.2GoldenCarrot", 1);
                PlayerPrefs.SetInt("TotalGoldenCarrots", 1);
            });
            play.Do("wait 1");
            // Finds a map button's LevelButton by the level name its object carries.
            LevelButton B(string level) => GameObject.Find(level).GetComponent<LevelButton>();
            Assert.True(B("Level_1.1").star3.enabled);
            Assert.True(B("Level_1.2").star2.enabled && B("Level_1.2").goldenCarrot.enabled);
            Assert.True(B("Level_1.3").star1.enabled);
            Assert.True(B("Level_1.4").star4.enabled && B("Level_1.4").flash.enabled);
            Assert.Same(B("Level_1.5").lockedLevelMat, B("Level_1.5").renderer.material);
            Assert.False(B("Level_1.5").star4.enabled);

            play.Do("tap startBtn", "wait 1");
            // gold, silver, bronze, carrots; (1 carrot + 1 gold + 1/2 + 1/3, whole numbers) of 40 is 5%.
            Assert.Contains("shows UI/mapInfoPanel: 1 | 1 | 1 | 1 | 5%", play.Do("screen"));
            play.Do("wait 4");
            Assert.DoesNotContain("mapInfoPanel", play.Do("screen"));
            // After the panel has hidden on its own, its confirm button still takes a tap and
            // brings the panel back.
            play.Do("tap mapInfoPanel/confirmBtn", "wait 1");
            Assert.Contains("mapInfoPanel", play.Do("screen"));
        }

        [Fact]
        public void Map_scrolls_with_a_drag_and_stays_inside_the_map()
        {
            var play = Play.Returning("Menu", () => PlayerPrefs.SetInt("CurrentLevel", 10));
            play.Do("wait 1", "tap startBtn", "wait 1");
            float z = Camera.position.z;
            // A finger moving 100 pixels down raises the camera's z within half a second.
            play.Do("touch 500 300 Moved 0 -100", "wait 0.5");
            Assert.True(Camera.position.z > z);
            // Sixty drags of 300 pixels, 18000 in all, go far past the top, so the camera must
            // stop at its clamp 2.75 below mapTop.
            for (int i = 0; i < 60; i++) play.Do("touch 500 300 Moved 0 -300");
            play.Do("wait 2");
            Assert.Equal(GameObject.Find("mapTop").transform.position.z - 2.75f, Camera.position.z, 2);
        }

        [Fact]
        public void Map_back_from_a_race_puts_the_token_on_the_level_and_walks_it_to_the_new_one()
        {
            var play = Play.Returning("Menu", () =>
            {
                // GoToMap 2 places the token at Level_1.2, and newLevelUnlocked 1 with
                // Level_1.3Unlocked 0 sends it walking to Level_1.3.
                PlayerPrefs.SetInt("GoToMap", 2);
                PlayerPrefs.SetInt("newLevelUnlocked", 1);
                PlayerPrefs.SetInt("Level_1.3Unlocked", 0);
            });
            play.Do("wait 0.1");
            Transform token = GameObject.Find("player").transform;
            Assert.InRange(Vector3.Distance(GameObject.Find("Level_1.2").transform.position + Vector3.up, token.position), 0, 0.5f);
            play.Do("wait 3.5");
            // By 3.6 seconds the walk has ended one unit above the Level_1.3 button, and both
            // flags are consumed: GoToMap deleted, newLevelUnlocked set to 0.
            Assert.Equal(GameObject.Find("Level_1.3").transform.position + Vector3.up, token.position);
            Assert.False(PlayerPrefs.HasKey("GoToMap"));
            Assert.Equal(0, PlayerPrefs.GetInt("newLevelUnlocked"));
        }

        [Fact]
        public void Level_details_show_the_bests_and_play_loads_the_level()
        {
            var play = Play.Returning("Menu", () =>
            {
                PlayerPrefs.SetFloat("Level_1.1BestTime", 12.5f);
                PlayerPrefs.SetInt("Level_1.1BestScore", 4321);
            });
            play.Do("wait 1", "tap startBtn", "wait 1", "send Level_1.1 Click", "wait 1");
            // 12.5 is shown with two decimals as 12.50; the carrot mark stays off because no
            // Level_1.1GoldenCarrot key was saved.
            Assert.Contains("shows UI/levelDlg: Sunny Start | Best time: 12.50  Best score: 4321  Golden carrot:", play.Do("screen"));
            Assert.False(GameObject.Find("levelDlg").GetComponent<LevelDlg>().goldCarrot.activeSelf);

            play.Do("tap levelDlg/backBtn", "wait 1");
            Assert.Contains("mapUI", play.Do("screen"));
            // Here cancelBtn starts the normal race: the obstacle overlay shows at 0.5 s, the
            // level is loaded by 1.1 s and TimeTrial is 0; confirmBtn is the time-mode entry.
            play.Do("send Level_1.1 Click", "wait 1", "tap levelDlg/cancelBtn", "wait 0.5");
            Assert.Contains("shows UI/obstacle", play.Do("screen"));
            play.Do("wait 0.6");
            Assert.Equal("Level_1.1", Application.loadedLevelName);
            Assert.Equal(0, PlayerPrefs.GetInt("TimeTrial"));
        }

        [Fact]
        public void Level_details_endless_show_best_trip_and_confirm_plays()
        {
            var play = Play.Returning("Menu", () =>
            {
                // Level_1.0 is the endless entry; its BestTrip of 123.4 is shown as 123.40m, and
                // the unsaved best score shows 0.
                PlayerPrefs.SetInt("Level_1.0Unlocked", 0);
                PlayerPrefs.SetFloat("Level_1.0BestTrip", 123.4f);
            });
            play.Do("wait 1", "tap startBtn", "wait 1", "send Level_1.0 Click", "wait 1");
            Assert.Contains("shows UI/endlessLevelDlg: Endless 1 | Best trip: 123.40m  Best score: 0", play.Do("screen"));
            play.Do("tap endlessLevelDlg/confirmBtn", "wait 1.1");
            Assert.Equal("Level_1.0", Application.loadedLevelName);
        }

        [Fact]
        public void Time_mode_is_free_with_three_stars_and_a_ghost_otherwise_bought()
        {
            var free = Play.Returning("Menu", () => PlayerPrefs.SetInt("Level_1.1Unlocked", 3));
            // Writes a recording file for Level_1.1 into this game's data folder; with it and
            // three stars the time button is enabled without paying.
            System.IO.File.WriteAllText(free.Data + "/Level_1.1.txt", "0 0 0 0 0 0 0 1 \n");
            free.Do("wait 1", "tap startBtn", "wait 1", "send Level_1.1 Click", "wait 1");
            Assert.True(Play.Get<Renderer>("levelDlg/confirmBtn").enabled);
            free.Do("tap levelDlg/confirmBtn", "wait 1.1");
            Assert.Equal("Level_1.1", Application.loadedLevelName);
            Assert.Equal(1, PlayerPrefs.GetInt("TimeTrial"));

            // No stars and no file, but the saved UnlockedTimeMode flag alone starts time mode.
            var paid = Play.Returning("Menu", () => PlayerPrefs.SetInt("UnlockedTimeMode", 1));
            paid.Do("wait 1", "tap startBtn", "wait 1", "send Level_1.1 Click", "wait 1", "tap levelDlg/confirmBtn", "wait 1.1");
            Assert.Equal(1, PlayerPrefs.GetInt("TimeTrial"));

            // Each Play has its own data folder, so the file written for the first game is missing
            // here and three stars alone leave the time button disabled.
            var locked = Play.Returning("Menu", () => PlayerPrefs.SetInt("Level_1.1Unlocked", 3));
            locked.Do("wait 1", "tap startBtn", "wait 1", "send Level_1.1 Click", "wait 1");
            Assert.False(Play.Get<Renderer>("levelDlg/confirmBtn").enabled);
            locked.Do("tap levelDlg/confirmBtn", "wait 1");
            Assert.Contains("shows UI/timeModeDlg: Time mode", locked.Do("screen"));
            // The purchase is started and fails, so UnlockedTimeMode stays 0 and no level is
            // loaded.
            string log = locked.Do("tap timeModeDlg/confirmBtn", "wait 0.2");
            Assert.Contains("Buy(TimeMode)", log);
            Assert.Contains("Menu.purchaseFailed", log);
            Assert.Equal(0, PlayerPrefs.GetInt("UnlockedTimeMode"));
            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void Locked_level_offers_its_scene_and_the_unpaid_purchase_unlocks_nothing()
        {
            var play = Play.Returning("Menu");
            play.Do("wait 1", "tap startBtn", "wait 1", "send Level_2.3 Click", "wait 1");
            Assert.Contains("shows UI/unlockSceneDlg: Locked | " + TextManager.Get("payToUnlockSceneMessage"), play.Do("screen"));
            // The purchase only shows up in the log; with no completed purchase no Unlocked key is
            // created.
            string log = play.Do("tap unlockSceneDlg/confirmBtn", "wait 0.2");
            Assert.Contains("Buy(Level_2.3)", log);
            Assert.False(PlayerPrefs.HasKey("Level_2.3Unlocked"));
        }

        [Fact]
        public void Character_select_spins_wraps_selects_unlocked_ones_and_offers_locked_ones()
        {
            // An Unlocked value of 2 makes a character selectable; the store's confirm button
            // opens the turntable on the saved character, index 0 here.
            var play = Play.Returning("Menu", () => PlayerPrefs.SetInt("OlofUnlocked", 2));
            play.Do("wait 1", "tap shopBtn", "wait 1.5", "tap storeUI/confirmBtn", "wait 1");
            Assert.Equal("Iko", Play.Text("shopUI/characterName"));
            Transform turntable = GameObject.Find("characterTurntable").transform;

            // The characters sit 90 degrees apart: index 0 at 0, Arnie at 90, Olof at 180, Gertie
            // at 270; left subtracts 90 and wraps, so one left tap from 0 lands on 270.
            play.Do("tap shopUI/leftBtn", "wait 1.2");
            Assert.Equal("Gertie", Play.Text("shopUI/characterName"));
            Assert.Equal(270, turntable.eulerAngles.y, 1);
            // For a character not yet owned the info object shows, and confirm starts a purchase
            // without changing the saved index.
            Assert.True(GameObject.Find("shopUI").GetComponent<ShopUI>().info.gameObject.activeSelf);
            string log = play.Do("tap shopUI/confirmBtn", "wait 0.2");
            Assert.Contains("Buy(Gert)", log);
            Assert.Equal(0, PlayerPrefs.GetInt("CharacterSelected"));

            play.Do("tap shopUI/rightBtn", "wait 1.2", "tap shopUI/rightBtn", "wait 1.2");
            Assert.Equal("Arnie", Play.Text("shopUI/characterName"));
            Assert.Equal(90, turntable.eulerAngles.y, 1);
            play.Do("tap shopUI/leftBtn", "wait 1.2", "tap shopUI/leftBtn", "wait 1.2", "tap shopUI/leftBtn", "wait 1.2");
            Assert.Equal("Olof", Play.Text("shopUI/characterName"));
            Assert.Equal(180, turntable.eulerAngles.y, 1);
            // Confirming an owned character saves its index, 2 here, returns to the map and puts
            // that character's prefab under the map token.
            play.Do("tap shopUI/confirmBtn", "wait 2.5");
            Assert.Equal(2, PlayerPrefs.GetInt("CharacterSelected"));
            Assert.Contains("mapUI", play.Do("screen"));
            Assert.Equal("OlofPrefab(Clone)", GameObject.Find("player").transform.GetChild(0).name);
        }

        [Fact]
        public void Character_select_back_restores_the_saved_character()
        {
            var play = Play.Returning("Menu", () => { PlayerPrefs.SetInt("ArnieUnlocked", 2); PlayerPrefs.SetInt("CharacterSelected", 1); });
            play.Do("wait 1", "tap shopBtn", "wait 1.5", "tap storeUI/confirmBtn", "wait 1");
            Assert.Equal("Arnie", Play.Text("shopUI/characterName"));
            // Turning and then cancelling saves nothing; reopening shows the saved character,
            // index 1, again.
            play.Do("tap shopUI/rightBtn", "wait 1.2", "tap shopUI/cancelBtn", "wait 1", "tap storeUI/confirmBtn", "wait 1");
            Assert.Equal("Arnie", Play.Text("shopUI/characterName"));
            Assert.Equal(1, PlayerPrefs.GetInt("CharacterSelected"));
        }

        [Fact]
        public void Store_lists_the_goods_marks_bought_ones_sold_out_and_counts_the_items()
        {
            var play = Play.Returning("Menu", () =>
            {
                PlayerPrefs.SetInt("GoodArnieHasBeenBought", 1);
                PlayerPrefs.SetInt("BoostItem", 2);
                PlayerPrefs.SetInt("ShieldItem", 4);
            });
            play.Do("wait 1", "tap shopBtn", "wait 1.5");
            string screen = play.Do("screen");
            // A good shows price, name and text; once its HasBeenBought flag is set it shows Sold
            // out and ignores taps.
            Assert.Contains("shows store/GoodBoost: ￥1 | Boost | 3 boosts", screen);
            Assert.Contains("shows store/GoodAll: ￥20 | Everything", screen);
            Assert.Contains("shows store/GoodArnie: Sold out | Arnie", screen);
            // The counts follow the saved items, BoostItem 2 first and ShieldItem 4 last, with the
            // two unsaved items at 0.
            Assert.Contains("shows UI/storeInfoDlg: 2 | 0 | 0 | 4", screen);
            Assert.Contains("takes no tap", play.Do("tap GoodArnie/confirmBtn"));

            string log = play.Do("tap GoodShield/confirmBtn", "wait 0.2");
            Assert.Contains("Buy(Shield)", log);
            Assert.Equal(4, PlayerPrefs.GetInt("ShieldItem"));
            play.Do("tap storeUI/cancelBtn", "wait 1");
            Assert.Contains("shows UI/startBtn", play.Do("screen"));
        }

        [Fact]
        public void Daily_reward_gives_one_item_once_a_day_and_counts_the_streak()
        {
            // Play.With instead of Returning: a streak of 4 and a last-play day long before today
            // make a reward due.
            var play = Play.With("Menu", () => { PlayerPrefs.SetInt("KeepPlayDays", 4); PlayerPrefs.SetString("LastPlayDay", "01/01/2000"); });
            play.Do("wait 1");
            string[] items = { "BoostItem", "TeleportItem", "RebornItem", "ShieldItem" };
            // One item gains one unit: the four counts start unsaved and sum to 1 afterwards,
            // while the streak goes from 4 to 5.
            Assert.Equal(1, items.Sum(i => PlayerPrefs.GetInt(i)));
            Assert.Equal(5, PlayerPrefs.GetInt("KeepPlayDays"));
            Assert.Equal(DateTime.Now.Date.ToShortDateString(), PlayerPrefs.GetString("LastPlayDay"));
            // Picks the one item at 1 and turns its key into a display name, BoostItem into the
            // GoodBoost text.
            string item = TextManager.Get("Good" + items.Single(i => PlayerPrefs.GetInt(i) == 1).Replace("Item", ""));
            Assert.Contains("shows UI/dailyDlg: " + TextManager.Get("dailyRewardMessage3") + " | Daily reward | " +
                string.Format(TextManager.Get("dailyRewardMessage"), 5, item), play.Do("screen"));

            play.Do("tap dailyDlg/confirmBtn", "wait 1");
            Assert.Contains("shows UI/payAllDlg", play.Do("screen"));
            // Reloading the menu on the same day gives no second reward: the item total and the
            // streak are unchanged.
            play.Do("load Menu", "wait 1");
            Assert.Equal(1, items.Sum(i => PlayerPrefs.GetInt(i)));
            Assert.Equal(5, PlayerPrefs.GetInt("KeepPlayDays"));
        }

        [Fact]
        public void Daily_reward_on_day_twenty_unlocks_gertie_and_owners_of_always_reborn_get_no_offer()
        {
            // A streak of 19 becomes day 20, which saves GertieUnlocked as 2 and announces it.
            var play = Play.With("Menu", () => { PlayerPrefs.SetInt("KeepPlayDays", 19); PlayerPrefs.SetInt("AlwaysReborn", 1); });
            play.Do("wait 1", "tap dailyDlg/confirmBtn", "wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("GertieUnlocked"));
            Assert.Contains("shows UI/unlockCharacterDlg: New skater! | You have unlocked Gertie!", play.Do("screen"));

            // With AlwaysReborn saved, the reward leads back to the main menu and skips the
            // pay-all offer.
            var owner = Play.With("Menu", () => { PlayerPrefs.SetInt("KeepPlayDays", 5); PlayerPrefs.SetInt("AlwaysReborn", 1); });
            owner.Do("wait 1", "tap dailyDlg/confirmBtn", "wait 1");
            string screen = owner.Do("screen");
            Assert.DoesNotContain("payAllDlg", screen);
            Assert.Contains("shows UI/startBtn", screen);
        }

        [Fact]
        public void Unlock_rewards_for_carrots_coins_and_gold_medals_are_announced_and_lead_to_character_select()
        {
            // Ten golden carrots unlock Olof at menu start, and the announcement's confirm opens
            // the turntable on him.
            var carrots = Play.Returning("Menu", () => PlayerPrefs.SetInt("TotalGoldenCarrots", 10));
            carrots.Do("wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("OlofUnlocked"));
            Assert.Contains("You have unlocked Olof!", carrots.Do("screen"));
            carrots.Do("tap unlockCharacterDlg/confirmBtn", "wait 1");
            Assert.Equal("Olof", Play.Text("shopUI/characterName"));

            // 2000 coins unlock Arnie and also mark his store good as bought.
            var coins = Play.Returning("Menu", () => PlayerPrefs.SetInt("TotalCoins", 2000));
            coins.Do("wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("ArnieUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("GoodArnieHasBeenBought"));

            var medals = Play.Returning("Menu", () =>
            {
                // The first 15 levels of the host's level list, each saved as 3, unlock Gertie.
                foreach (string level in Host.Scenes.Levels.Take(15)) PlayerPrefs.SetInt(level + "Unlocked", 3);
            });
            medals.Do("wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("GertieUnlocked"));
            Assert.Contains("You have unlocked Gertie!", medals.Do("screen"));

            // 1999 coins, one short of 2000, leave Arnie locked, so 2000 is the lowest total that
            // unlocks him.
            var fewer = Play.Returning("Menu", () => PlayerPrefs.SetInt("TotalCoins", 1999));
            fewer.Do("wait 1");
            Assert.Equal(0, PlayerPrefs.GetInt("ArnieUnlocked"));
        }
    }
}

/*
 * Plays levels through the Play harness to check hazards and what follows them: the reborn dialog
 * paid by item or purchase, endless fall-outs, TNT shields, pausing and tutorial pages.
 * Time.timeScale is read as 0 while a dialog holds play and 1 once it resumes, beside saved
 * PlayerPrefs, the game state and returned screen and log text. Several tests start a fresh
 * Play.Racing with other preset prefs to compare one hazard under different saved states.
 */
using System.Linq;
using RollerRally;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 22–24: hazards and reborn, pause, tutorials.</summary>
    public class HazardTests
    {
        static Transform Player => Play.Player.transform;

        [Fact]
        public void Hazards_and_reborn_spikes_offer_a_reborn_that_an_item_pays_for_at_the_last_reborn_zone()
        {
            var play = Play.Racing("Level_1.1", () => { PlayerPrefs.SetInt("RebornItem", 1); PlayerPrefs.SetInt("FirstTimePlayThisLevelLevel_1.1", 0); });
            // Passing the reborn zone first makes it the point the reborn returns to, checked
            // against its position below.
            play.Do("enter RebornZone");
            Player.position = new Vector3(80, 0, 0);
            // The spikes open the reborn dialog and stop time, with the message built from the
            // template and the one item held.
            play.Do("enter Spikes", "wait 1");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("shows GameController/payRebornDlg: Reborn? | " + string.Format(TextManager.Get("ItemToRebornMessage"), 1), play.Do("screen"));
            play.Do("tap payRebornDlg/confirmBtn", "wait 0.2");
            Assert.Equal(0, PlayerPrefs.GetInt("RebornItem"));
            Assert.Equal(1, Time.timeScale);
            // Paying with the item spends it, resumes time and puts the player at the reborn zone,
            // invincible with the shield shown.
            Assert.Equal(GameObject.Find("RebornZone").transform.position, Player.position);
            Assert.True(Play.Player.isInvincible && Play.Player.shield.renderer.enabled);
            Assert.False(Play.Player.GetIsDead());
            Play.NoExceptions();
        }

        [Fact]
        public void Hazards_and_reborn_without_a_reborn_item_the_unpaid_purchase_falls_out_and_restarts_quickly()
        {
            var play = Play.Racing("Level_1.1");
            play.Do("enter Spikes", "wait 1");
            Assert.Contains(TextManager.Get("payToRebornMessageOld"), play.Do("screen"));
            string log = play.Do("tap payRebornDlg/confirmBtn", "wait 0.2");
            // With no reborn item the confirm goes to a Reborn purchase, which fails here, so the
            // player falls and, two seconds on, Level_1.1 reloads with time running and the player
            // alive.
            Assert.Contains("Buy(Reborn)", log);
            Assert.Contains("Menu.purchaseFailed", log);
            Assert.True(Play.Player.GetIsDead());
            Assert.Contains("audio: Player plays falling", log);
            play.Do("wait 2");
            Assert.Equal("Level_1.1", Application.loadedLevelName);
            Assert.Equal(1, Time.timeScale);
            Assert.False(Play.Player.GetIsDead());
        }

        [Fact]
        public void Hazards_and_reborn_endless_fall_out_ends_in_the_results_and_keeps_the_best_trip()
        {
            var play = Play.Racing("Level_1.0", () => PlayerPrefs.SetFloat("Level_1.0BestTrip", 20));
            Player.position = new Vector3(42, 0, 0);
            // The player is placed at x = 42 and falls out; cancelling the reborn ends the run in
            // the results, and 42 beats the preset best trip of 20.
            play.Do("wait 0.1", "enter Fallout", "wait 0.5", "tap payRebornDlg/cancelBtn", "wait 2.5");
            Assert.Equal(42, PlayerPrefs.GetFloat("Level_1.0BestTrip"), 1);
            Assert.Equal(GameDlgState.Result, Play.Game.GetState());
            Assert.Contains("shows GameController/resultDlg", play.Do("screen"));

            var worse = Play.Racing("Level_1.0", () => PlayerPrefs.SetFloat("Level_1.0BestTrip", 50));
            Player.position = new Vector3(42, 0, 0);
            worse.Do("wait 0.1", "enter Fallout", "wait 0.5", "tap payRebornDlg/cancelBtn", "wait 2.5");
            // With a preset best of 50 the same trip of 42 is no record, so 50 stays.
            Assert.Equal(50, PlayerPrefs.GetFloat("Level_1.0BestTrip"));
        }

        [Fact]
        public void Hazards_and_reborn_the_first_tnt_gives_a_shield_and_its_tutorial_then_shields_absorb_and_always_reborn_reborns()
        {
            var play = Play.Racing("Level_1.1");
            play.Do("enter CrateTNT", "wait 0.5");
            // The first TNT hit clears FirstHitTNT, makes the player invincible and brings the
            // shield tutorial; closing it grants shield items, resumes time and leaves the crate
            // gone.
            Assert.Equal(0, PlayerPrefs.GetInt("FirstHitTNT"));
            Assert.True(Play.Player.isInvincible);
            Assert.Contains(TextManager.Get("instructionsText11plus"), play.Do("screen"));
            play.Do("tap tutorialDlg/confirmBtn", "wait 0.1");
            Assert.Equal(2, PlayerPrefs.GetInt("ShieldItem"));
            Assert.Equal(1, Time.timeScale);
            Assert.False(GameObject.Find("CrateTNT") != null);

            // With the first-play flag cleared the TNT still leaves the player invincible but
            // shows no tutorial, so time never stops.
            var replay = Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("FirstTimePlayThisLevelLevel_1.1", 0));
            replay.Do("enter CrateTNT", "wait 0.1");
            Assert.True(Play.Player.isInvincible);
            Assert.Equal(1, Time.timeScale);

            // Once FirstHitTNT is 0, a held shield item absorbs the blast: the count drops from 1
            // to 0 and play stays on the HUD.
            var shielded = Play.Racing("Level_1.1", () => { PlayerPrefs.SetInt("FirstHitTNT", 0); PlayerPrefs.SetInt("ShieldItem", 1); });
            shielded.Do("enter CrateTNT", "wait 0.1");
            Assert.Equal(0, PlayerPrefs.GetInt("ShieldItem"));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameDlgState.GameHUD, Play.Game.GetState());

            // With AlwaysReborn set, the blast at x = 50 returns the player straight to the start
            // without a dialog.
            var reborn = Play.Racing("Level_1.1", () => { PlayerPrefs.SetInt("FirstHitTNT", 0); PlayerPrefs.SetInt("AlwaysReborn", 1); });
            Player.position = new Vector3(50, 0, 0);
            reborn.Do("enter CrateTNT", "wait 0.1");
            Assert.Equal(Vector3.zero, Player.position);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameDlgState.GameHUD, Play.Game.GetState());
        }

        [Fact]
        public void Pause_shows_the_level_toggles_sound_and_goes_back_to_the_map()
        {
            var play = Play.Racing("Level_1.2");
            play.Do("tap hud/confirmBtn", "wait 1");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("shows GameController/pauseDlg: Beach Run | Level 2", play.Do("screen"));
            // Each toggle writes its mute pref as 1, swaps the button texture and mutes the Music
            // source.
            play.Do("tap pauseDlg/musicBtn", "tap pauseDlg/sfxBtn");
            Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic"));
            Assert.Equal(1, PlayerPrefs.GetInt("MuteSound"));
            Assert.Equal("toggleTex", Play.Get<Renderer>("pauseDlg/musicBtn").material.mainTexture.name);
            Assert.True(Play.Get<AudioSource>("Music").mute);
            play.Do("tap pauseDlg/cancelBtn");
            Assert.Equal(1, Time.timeScale);

            // Escape pauses too; the map button loads Menu with GoToMap at 2, where the result
            // dialogs leave 1.
            play.Do("key Escape");
            Assert.Equal(GameDlgState.Pause, Play.Game.GetState());
            play.Do("tap pauseDlg/mapBtn");
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(2, PlayerPrefs.GetInt("GoToMap"));
        }

        [Fact]
        public void Pause_restart_reloads_quickly_and_lost_focus_pauses()
        {
            var play = Play.Racing("Level_1.1");
            Player.position = new Vector3(33, 0, 0);
            // Losing focus pauses, and the pause dialog's confirm restarts: the player moved to x
            // = 33 is back at zero with time running.
            play.Do("focus off");
            Assert.Equal(GameDlgState.Pause, Play.Game.GetState());
            Assert.Equal(0, Time.timeScale);
            play.Do("tap pauseDlg/confirmBtn", "wait 0.2");
            Assert.Equal(Vector3.zero, Player.position);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameDlgState.GameHUD, Play.Game.GetState());
        }

        [Fact]
        public void Tutorials_a_zone_shows_its_page_once_on_the_first_play_and_grants_its_items()
        {
            var play = Play.Racing("Level_1.1");
            // The first entry of the zone freezes time on page tutorialTex7; confirming grants
            // three boost items, shown as BoostX3 with a flash on the HUD, and a second entry
            // reports no contact.
            play.Do("enter TutorialZone", "wait 0.5");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("shows GameController/tutorialDlg: How to play | " + TextManager.Get("instructionsText08plus"), play.Do("screen"));
            Assert.Equal("tutorialTex7", Play.Get<Renderer>("tutorialDlg/pic").material.mainTexture.name);
            play.Do("tap tutorialDlg/confirmBtn", "wait 0.2");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(3, PlayerPrefs.GetInt("BoostItem"));
            Assert.Equal("BoostX3", Play.Text("boostBtn/boostNum"));
            Assert.True(GameObject.Find("hud/boostFlash") != null);
            Assert.Contains("no contact", play.Do("enter TutorialZone"));

            PlayerPrefs.SetInt("QuickRestart", 1);
            play.Do("load Level_1.1", "wait 0.2", "enter TutorialZone", "wait 0.5");
            Assert.Equal(1, Time.timeScale);
            Assert.DoesNotContain("tutorialDlg", play.Do("screen"));
        }

        [Fact]
        public void Tutorials_a_joystick_key_closes_the_tutorial_and_the_zipline_tutorial_shows_once_ever()
        {
            var play = Play.Racing("Level_1.1");
            play.Do("enter Swing", "wait 0.5");
            // The first swing clears FirstSwing and shows its tutorial, which the joystick button
            // closes.
            Assert.Equal(0, PlayerPrefs.GetInt("FirstSwing"));
            Assert.Contains(TextManager.Get("instructionsText07"), play.Do("screen"));
            play.Do("key JoystickButton0", "wait 0.1");
            Assert.Equal(1, Time.timeScale);

            // The swing in another level, Level_1.2, shows nothing, as FirstSwing is already 0.
            PlayerPrefs.SetInt("QuickRestart", 1);
            play.Do("load Level_1.2", "wait 0.2", "enter Swing", "wait 0.5");
            Assert.Equal(1, Time.timeScale);
        }
    }
}

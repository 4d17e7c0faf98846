/*
 * Drives whole races through the Play harness, which loads a scene, runs text commands such as
 * waits, touches, keys, taps and trigger entries, and returns the log those steps wrote. Each test
 * sets PlayerPrefs before the scene starts (With, Racing, Started), then checks time scale, HUD
 * text, rigidbody velocities, saved prefs and logged audio or analytics lines. Racing hands back a
 * race already running. Flip is shared by the stunt tests: it jumps, spins, sets the landing pose
 * and touches ground.
 */
using System.IO;
using System.Linq;
using RollerRally;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 5, 19–25: a race from its start to its results.</summary>
    public class RaceTests
    {
        /// <summary>
        /// Read again on every access, so it follows the player of whichever scene the last Play
        /// call loaded.
        /// </summary>
        static Rigidbody Body => Play.Player.rigidbody;
        /// <summary>
        /// A touch at x 900 on the right of the screen: Began starts a jump, and Stationary keeps
        /// the finger down for the held-jump lift.
        /// </summary>
        const string Jump = "touch 900 100 Began", HoldJump = "touch 900 100 Stationary";

        [Fact]
        public void Race_start_is_paused_then_title_countdown_and_the_hud_with_the_items()
        {
            // The item counts are saved before the level loads, so the HUD built at race start
            // must show them.
            var play = Play.With("Level_1.1", () => { PlayerPrefs.SetInt("BoostItem", 3); PlayerPrefs.SetInt("ShieldItem", 2); });
            play.Do("wait 1");
            // After a second the race still waits at the title with time stopped. Loading the
            // level also records it as the current level.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
            Assert.Contains("gui label [LevelNameBig] Sunny Start", play.Do("screen"));

            // Space starts the countdown. One beep and a tenth of a second later, the number
            // texture reads 2, and it steps down once per second.
            string log = play.Do("key Space", "wait 0.1");
            Assert.Contains("audio: coinSound plays beep", log);
            Assert.Equal("countDownNums2", Play.Get<Renderer>("countDownNum").material.mainTexture.name);
            play.Do("wait 1");
            Assert.Equal("countDownNums1", Play.Get<Renderer>("countDownNum").material.mainTexture.name);
            play.Do("wait 1");
            Assert.Equal("countDownNums0", Play.Get<Renderer>("countDownNum").material.mainTexture.name);
            // Time stays stopped through the whole countdown. It runs only after the starting
            // pistol, about 3.1 s after Space.
            Assert.Equal(0, Time.timeScale);
            log = play.Do("wait 1.1");
            Assert.Contains("audio: coinSound plays startingPistol", log);
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("shows GameController/hud: TeleportX0 | ShieldX2 | Score | 4th [teleportBtn, shieldBtn,", play.Do("screen"));
            Play.NoExceptions();
        }

        [Fact]
        public void Race_start_quick_restart_skips_the_countdown_once()
        {
            // Racing skips the countdown. The QuickRestart key is gone afterwards, so loading the
            // same level again from Splash is paused at the title once more.
            Play.Racing("Level_1.1");
            Assert.Equal(1, Time.timeScale);
            Assert.False(PlayerPrefs.HasKey("QuickRestart"));
            Assert.Equal(GameDlgState.GameHUD, Play.Game.GetState());
            new Play("Splash").Do("load Level_1.1", "wait 1");
            Assert.Equal(0, Time.timeScale);
        }

        [Fact]
        public void Race_start_position_label_counts_the_racers_ahead()
        {
            var play = Play.Racing("Level_1.1");
            // The label is the count of racers ahead plus one. At the start all three are ahead
            // (4th), x 30 passes one of them (3rd), and x 61 passes all of them (1st).
            Assert.Equal("4th", Play.Text("hud/title"));
            Play.Player.transform.position = new Vector3(30, 0, 0);
            play.Do("wait 0.1");
            Assert.Equal("3rd", Play.Text("hud/title"));
            Play.Player.transform.position = new Vector3(61, 0, 0);
            play.Do("wait 0.1");
            Assert.Equal("1st", Play.Text("hud/title"));
        }

        [Fact]
        public void Race_start_endless_level_counts_the_trip_in_the_hud()
        {
            var play = Play.Racing("Level_1.0");
            Play.Player.transform.position = new Vector3(12.5f, 0, 0);
            play.Do("wait 0.1");
            Assert.Equal("12.5" + TextManager.Get("meters"), Play.Text("hud/title"));
            // Stepping back to x 5 leaves the label at 12.5 m, so the endless level shows the
            // farthest distance reached, not the current one.
            Play.Player.transform.position = new Vector3(5, 0, 0);
            play.Do("wait 0.1");
            Assert.Equal("12.5" + TextManager.Get("meters"), Play.Text("hud/title"));
        }

        [Fact]
        public void Control_setup_in_a_race_sets_the_steering_buttons_and_jump_rotate()
        {
            // With button controls the steering buttons exist and the board does not rotate on
            // jump. One-touch control removes the buttons and turns jump rotation on.
            Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("UseButtonControls", 1));
            Assert.True(GameObject.Find("hud/leftBtn") != null);
            Assert.False((bool)Play.Field(Play.Player, "jumpRotate"));

            var play = Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("UseButtonControls", 0));
            Assert.Null(GameObject.Find("hud/leftBtn"));
            Assert.True((bool)Play.Field(Play.Player, "jumpRotate"));

            // Opening the control dialog and confirming the advanced choice saves button controls
            // (1) and closes the dialog state.
            Play.Game.SetState(GameDlgState.Control);
            play.Do("wait 1");
            Assert.Contains("shows GameController/controlDlg: One touch", play.Do("screen"));
            play.Do("tap controlDlg/advancedBtn", "tap controlDlg/confirmBtn");
            Assert.Equal(1, PlayerPrefs.GetInt("UseButtonControls"));
            Assert.Equal(GameDlgState.None, Play.Game.GetState());
        }

        [Fact]
        public void Race_controls_touch_on_the_right_jumps_once_on_the_ground_and_once_in_the_air_and_holding_lifts()
        {
            var play = Play.Racing("Level_1.1");
            // The jump on the ground sets an upward speed of about 10.
            play.Do("ground on", Jump);
            Assert.InRange(Body.velocity.y, 9.5f, 10);
            play.Do("ground off");
            float up = Body.velocity.y;
            // In the air, one jump adds exactly 10 to the current upward speed, and a second air
            // jump adds nothing. Two held frames then lift beyond up + 10.2.
            play.Do(Jump);
            Assert.Equal(up + 10, Body.velocity.y, 2);
            play.Do(Jump);
            Assert.Equal(up + 10, Body.velocity.y, 2);
            play.Do(HoldJump, HoldJump);
            Assert.True(Body.velocity.y > up + 10.2f);

            // A Began touch at x 300 is on the left, so it must not add another 10. The bound of
            // 21 checks that no further jump was applied.
            play.Do("touch 300 100 Began");
            Assert.True(Body.velocity.y < 21);
        }

        [Fact]
        public void Race_controls_hud_items_are_spent_saved_and_act_and_none_left_opens_the_pay_dialog()
        {
            var play = Play.Racing("Level_1.3", () => { PlayerPrefs.SetInt("BoostItem", 1); PlayerPrefs.SetInt("TeleportItem", 1); });
            // Tapping boost spends the only boost, saves the count 0, updates the label, pushes
            // the player forward and logs the item use to analytics.
            string log = play.Do("tap hud/boostBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("BoostItem"));
            Assert.Equal("BoostX0", Play.Text("boostBtn/boostNum"));
            Assert.True(Body.velocity.x >= 2);
            Assert.Contains("Umeng.GA.Use Boost 1 0.33", log);

            play.Do("tap hud/teleportBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("TeleportItem"));
            // Teleport moves the player to about x 20. The precision of 0 digits compares whole
            // numbers only.
            Assert.Equal(20, Play.Player.transform.position.x, 0);

            // With no shields saved, the shield button opens the pay dialog and stops time. The
            // SMS billing answers unpaid, so confirming grants nothing but resumes the race.
            play.Do("tap hud/shieldBtn", "wait 1");
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("shows GameController/payShieldDlg: No shields left | Buy 2 shields?", play.Do("screen"));
            log = play.Do("tap payShieldDlg/confirmBtn", "wait 0.1");
            Assert.Contains("Buy(Shield)", log);
            Assert.Equal(0, PlayerPrefs.GetInt("ShieldItem"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void Race_controls_on_a_desktop_player_are_keys_and_h_hides_the_gui()
        {
            // Started passes command-line style arguments. Here the desktop player platform sets
            // the controls to keys, and QuickRestart skips the countdown.
            var play = Play.Started(() =>
            {
                PlayerPrefs.SetInt("QuickRestart", 1);
                PlayerPrefs.SetInt("BoostItem", 1);
                PlayerPrefs.SetInt("TeleportItem", 1);
            }, "Level_1.1", "--platform", "WindowsPlayer");
            play.Do("wait 0.2", "ground on", "key Space");
            Assert.InRange(Body.velocity.y, 9.5f, 10.5f);
            // Left arrow spins the body one way (positive z) and right arrow the other (negative
            // z).
            play.Do("key LeftArrow");
            Assert.True(Body.angularVelocity.z > 0);
            play.Do("key RightArrow");
            Assert.True(Body.angularVelocity.z < 0);

            // Up spends the boost and Down the teleport, so both counts reach 0 and the player
            // stands near x 20. A second Up with no boost left opens the boost pay dialog.
            play.Do("key UpArrow", "key DownArrow");
            Assert.Equal(0, PlayerPrefs.GetInt("BoostItem") + PlayerPrefs.GetInt("TeleportItem"));
            Assert.Equal(20, Play.Player.transform.position.x, 0);
            play.Do("key UpArrow", "wait 0.1");
            Assert.Contains("shows GameController/payBoostDlg", play.Do("screen"));

            // Cancelling and crossing the finish shows the results GUI after 4.5 s. Each H press
            // toggles every GUI element off and then on again.
            play.Do("tap payBoostDlg/cancelBtn", "enter FinishFlag", "wait 4.5");
            Assert.Contains("gui box [1stBadgeBig]", play.Do("screen"));
            Assert.DoesNotContain("gui", play.Do("key H", "screen"));
            Assert.Contains("gui box", play.Do("key H", "screen"));
        }

        [Fact]
        public void Race_controls_shield_item_opens_the_shield_for_five_seconds_and_teleport_in_first_place_is_refused()
        {
            var play = Play.Racing("Level_1.1", () => { PlayerPrefs.SetInt("ShieldItem", 1); PlayerPrefs.SetInt("TeleportItem", 1); });
            // The shield makes the player invincible and shows its renderer for five seconds. The
            // checks at 5.1 s find both off.
            play.Do("tap hud/shieldBtn");
            Assert.True(Play.Player.isInvincible && Play.Player.shield.renderer.enabled);
            play.Do("wait 5.1");
            Assert.False(Play.Player.isInvincible || Play.Player.shield.renderer.enabled);

            // At x 100 the player leads the race. Teleport is refused with the negative sound, and
            // the saved item stays at 1.
            Play.Player.transform.position = new Vector3(100, 0, 0);
            play.Do("wait 0.1");
            Assert.Contains("audio: GameController plays negativeButtonSound", play.Do("tap hud/teleportBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("TeleportItem"));
        }

        [Fact]
        public void Scoring_coins_add_ten_each_and_raise_the_pitch_when_close_together()
        {
            var play = Play.Racing("Level_1.1");
            // Each coin adds 10 to the score and removes the coin object. Coins taken within a
            // second raise the pitch from 0.9 to 0.92, and after a 1.1 s gap the next coin plays
            // at 0.9 again.
            play.Do("wait 1", "enter Coin");
            Assert.Equal("10", Play.Text("hud/score"));
            Assert.False(GameObject.Find("Coin") != null);
            AudioSource coinSound = Play.Get<AudioSource>("coinSound");
            Assert.Equal(0.9f, coinSound.pitch, 3);
            play.Do("send GameController CollectCoin");
            Assert.Equal("20", Play.Text("hud/score"));
            Assert.Equal(0.92f, coinSound.pitch, 3);
            play.Do("wait 1.1", "send GameController CollectCoin");
            Assert.Equal(0.9f, coinSound.pitch, 3);
        }

        /// <summary>
        /// Jumps from the ground and holds the touch for 50 frames in the air, so jump rotation
        /// turns the board. It then forces the landing rotation and stops the spin, so grounding
        /// judges only the given pose.
        /// </summary>
        static void Flip(Play play, Quaternion landing)
        {
            play.Do("ground on", Jump, "ground off");
            for (int i = 0; i < 50; i++) play.Do(HoldJump);
            Play.Player.transform.rotation = landing;
            Body.angularVelocity = Vector3.zero;
            play.Do("ground on");
        }

        [Fact]
        public void Scoring_landing_a_flip_upright_scores_a_stunt_and_three_set_the_achievements()
        {
            var play = Play.Racing("Level_1.1");
            // An upright landing after a flip scores stunt points, shows the perfect-landing text
            // and stores the same amount in the controller's stunt score.
            Flip(play, Quaternion.identity);
            int score = int.Parse(Play.Text("hud/score"));
            Assert.True(score > 0);
            Assert.Equal(TextManager.Get("perfectLanding"), Play.Text("hud/info"));
            Assert.True(Play.Get<Renderer>("hud/info").enabled);
            Assert.Equal(score, (int)Play.Field(Play.Game, "stuntScore"));

            // A 30 degree tilt still lands as great, and it adds to the score.
            Flip(play, Quaternion.Euler(0, 0, 30));
            Assert.Equal(TextManager.Get("greatLanding"), Play.Text("hud/info"));
            Assert.True(int.Parse(Play.Text("hud/score")) > score);
            // Three good landings set the 3goodlandings achievement. The 3perfectlandings one
            // stays 0 because one of the three was only great.
            Flip(play, Quaternion.identity);
            play.Do("wait 0.1");
            Assert.Equal(1, PlayerPrefs.GetInt("3goodlandings"));
            Assert.Equal(0, PlayerPrefs.GetInt("3perfectlandings"));
        }

        [Fact]
        public void Scoring_a_landing_on_the_side_is_bad_and_plays_the_imbalanced_voice()
        {
            var play = Play.Racing("Level_1.1");
            play.Do("ground on", Jump, "ground off");
            // A 90 degree roll lands on the side: the player plays the imbalanced voice, and the
            // score stays 0 (an empty label counts as 0).
            Play.Player.transform.rotation = Quaternion.Euler(0, 0, 90);
            Body.angularVelocity = Vector3.zero;
            Assert.Contains("audio: Player plays imbalanced", play.Do("ground on"));
            Assert.Equal("0", Play.Text("hud/score") == "" ? "0" : Play.Text("hud/score"));
        }
    }
}

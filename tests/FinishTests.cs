/*
 * Races levels through the Play harness with scripted steps such as enter, wait, tap, screen and
 * load, and checks what a finish leaves: saved PlayerPrefs, returned log and screen text, the
 * level loaded next and the ghost file in play.Data. Most tests pass Play.Racing a setup action
 * that writes prefs, and the AI finishes entered before the player's own set the place reached.
 * The ghost tests drive the player by hand, then reload in time trial or pass the endless portal
 * to see the run played back.
 */
using System.IO;
using System.Linq;
using RollerRally;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 25 and 27: the finish, the results, and the ghost.</summary>
    public class FinishTests
    {
        /// <summary>
        /// Read again on every use, so after each Play.Racing or load it yields whatever player
        /// Play holds at that moment.
        /// </summary>
        static Transform Player => Play.Player.transform;

        [Fact]
        public void Finish_and_results_second_place_saves_the_medal_the_next_level_and_the_bests_and_counts_up_the_results()
        {
            var play = Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("TotalCoins", 5));
            // AI1 reaches the flag first, so the player's own finish below counts as second place.
            play.Do("wait 1", "enter Coin", "enter FinishFlag AI1");
            string log = play.Do("enter FinishFlag");
            Assert.Contains("audio: Music plays neutralMusic", log);
            Assert.Contains("Umeng.GA.FinishLevel Level_1_1", log);
            Assert.Equal(2, PlayerPrefs.GetInt("Level_1.1Unlocked"));
            Assert.Equal(0, PlayerPrefs.GetInt("Level_1.2Unlocked"));
            // GetInt gives 0 for a missing key too, so HasKey is what shows the next level was
            // written as 0 rather than left unset.
            Assert.True(PlayerPrefs.HasKey("Level_1.2Unlocked"));
            float time = PlayerPrefs.GetFloat("Level_1.1BestTime");
            Assert.InRange(time, 1, 1.5f);
            // 500 for second place, 4000 less a point a hundredth of a second, 10 for the coin.
            int expected = 500 + (4000 - (int)(time * 100)) + 10;
            Assert.Equal(expected, PlayerPrefs.GetInt("Level_1.1BestScore"));

            log = play.Do("wait 4.1", "screen");
            Assert.Contains("gui box [2ndBadgeBig]", log);
            Assert.Contains("audio: Player plays win", log);
            play.Do("wait 15");
            string screen = play.Do("screen");
            Assert.Contains("shows GameController/resultDlg: Personal best! | Score: " + (expected - 10 + 10), screen);
            Assert.Contains("Position: 2nd", screen);
            Assert.Contains("Coins collected: 1", screen);
            Assert.True(Play.Get<ResultDlg>("resultDlg") != null);
            Assert.True(GameObject.Find("resultDlg/bestMark") != null);

            play.Do("tap resultDlg/goNextBtn");
            Assert.Equal("Level_1.2", Application.loadedLevelName);
            Assert.Equal(1, PlayerPrefs.GetInt("newLevelUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("GoToMap"));
            Assert.Equal(6, PlayerPrefs.GetInt("TotalCoins"));
            Play.NoExceptions();
        }

        [Fact]
        public void Finish_and_results_a_medal_is_never_lowered_and_a_slower_time_keeps_the_best()
        {
            // A stored medal of 3 and a best time of 0.1 s, which no run here can beat, so the
            // third place below changes neither.
            var play = Play.Racing("Level_1.1", () => { PlayerPrefs.SetInt("Level_1.1Unlocked", 3); PlayerPrefs.SetFloat("Level_1.1BestTime", 0.1f); });
            play.Do("enter FinishFlag AI1", "enter FinishFlag AI2", "enter FinishFlag");
            Assert.Equal(3, PlayerPrefs.GetInt("Level_1.1Unlocked"));
            Assert.Equal(0.1f, PlayerPrefs.GetFloat("Level_1.1BestTime"));
            play.Do("wait 20");
            Assert.False(GameObject.Find("resultDlg/bestMark") != null);
            Assert.DoesNotContain("Personal best!", play.Do("screen"));
        }

        [Fact]
        public void Finish_and_results_fourth_place_shows_the_fail_dialog_before_the_results_and_back_goes_to_the_map()
        {
            var play = Play.Racing("Level_1.1");
            play.Do("enter FinishFlag AI1", "enter FinishFlag AI2", "enter FinishFlag AI3");
            string log = play.Do("enter FinishFlag");
            Assert.Contains("Umeng.GA.FailLevel Level_1_1", log);
            Assert.Contains("audio: Music plays loseMusic", log);
            // Unlike the second place above, a fourth place writes no key at all for the next
            // level.
            Assert.False(PlayerPrefs.HasKey("Level_1.2Unlocked"));
            log = play.Do("wait 4.1", "screen");
            Assert.Contains("gui box [BadLuck] Bad luck!", log);
            play.Do("wait 3");
            Assert.Contains("shows GameController/failDlg: Next level locked", play.Do("screen"));
            log = play.Do("tap failDlg/confirmBtn", "wait 1");
            Assert.Contains("Buy(AllScene)", log);
            Assert.Contains("shows GameController/resultDlg", play.Do("screen"));
            play.Do("tap resultDlg/cancelBtn");
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(0, PlayerPrefs.GetInt("newLevelUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("GoToMap"));
        }

        [Fact]
        public void Finish_and_results_every_third_play_offers_everything_first_and_the_last_level_goes_to_the_end_scene()
        {
            // PlayedTimes starts at 2, so this finish is the third play and brings the offer to
            // unlock everything before the results.
            var play = Play.Racing("Level_4.5", () => PlayerPrefs.SetInt("PlayedTimes", 2));
            play.Do("enter FinishFlag", "wait 7");
            Assert.Equal(3, PlayerPrefs.GetInt("PlayedTimes"));
            Assert.Contains("shows GameController/payAllDlg: Unlock everything", play.Do("screen"));
            play.Do("tap payAllDlg/cancelBtn", "wait 1");
            Assert.Contains("shows GameController/resultDlg", play.Do("screen"));
            Assert.Equal(0, PlayerPrefs.GetInt("Level_4.0Unlocked"));
            play.Do("tap resultDlg/goNextBtn");
            Assert.Equal("EndSceneVolcano", Application.loadedLevelName);
            play.Do("wait 10");
            Play.NoExceptions();
        }

        [Fact]
        public void Ghost_a_finished_run_is_the_one_that_time_trial_replays_instead_of_the_ai()
        {
            var play = Play.Racing("Level_1.1");
            // Thirty steps of 0.1 s move the player from x = 1 to x = 30, about 10 units a second,
            // which makes up the recorded run.
            for (int i = 1; i <= 30; i++)
            {
                Player.position = new Vector3(i, 0, 0);
                play.Do("wait 0.1");
            }
            play.Do("enter FinishFlag");
            string file = Path.Combine(play.Data, "Level_1.1.txt");
            Assert.True(File.Exists(file));

            // Time trial with a quick restart and one teleport item, so the reload below replays
            // the ghost and the teleport button has an item to spend.
            PlayerPrefs.SetInt("TimeTrial", 1);
            PlayerPrefs.SetInt("QuickRestart", 1);
            PlayerPrefs.SetInt("TeleportItem", 1);
            play.Do("load Level_1.1", "wait 0.1");
            Assert.Null(GameObject.Find("AI1"));
            Transform ghost = GameObject.Find("Ghost(Clone)").transform;
            play.Do("wait 1");
            // One second into the replay the ghost should be near x = 10 at the run's 10 units a
            // second; the range allows for step timing.
            Assert.InRange(ghost.position.x, 7, 13);
            Assert.Equal(Time.timeSinceLevelLoad.ToString("f1"), Play.Text("hud/title"));
            play.Do("tap hud/teleportBtn");
            Assert.InRange(Player.position.x, 7, 13);
            play.Do("wait 3");
            // Four seconds in, past the 3 s run, the ghost rests on its last point, x = 30.
            Assert.Equal(30, ghost.position.x, 0);
        }

        [Fact]
        public void Ghost_the_endless_portal_writes_the_ghost_brings_back_the_props_and_the_killer_ghost()
        {
            var play = Play.Racing("Level_1.0");
            for (int i = 1; i <= 10; i++)
            {
                Player.position = new Vector3(2 * i, 0, 0);
                play.Do("wait 0.1");
            }
            // Collecting the coin and crate and bumping the barrier takes props out of the level,
            // so the portal can be seen to bring them back.
            play.Do("enter Coin", "enter Crate", "bump Barrier");
            Assert.Null(GameObject.Find("Coin"));
            Assert.Null(GameObject.Find("GoldenCarrot"));
            Player.position = new Vector3(480, 0, 0);
            play.Do("enter Portal");
            Assert.Equal(Vector3.zero, Player.position);
            Assert.True(File.Exists(Path.Combine(play.Data, "Level_1.0.txt")));
            Assert.True(GameObject.Find("Coin") != null && GameObject.Find("Crate") != null && GameObject.Find("Barrier") != null);
            Assert.Equal(1, Play.Game.loop);

            Transform killer = GameObject.Find("KillerGhost").transform;
            // The killer ghost is moved far off to x = 99; a little over a second later it is back
            // between 0 and 5, near the lap's start.
            killer.position = new Vector3(99, 0, 0);
            play.Do("wait 1.1");
            Assert.InRange(killer.position.x, 0, 5);

            Player.position = new Vector3(300, 0, 0);
            play.Do("wait 0.1", "enter Portal");
            // The second portal rewrites the file for the lap from x = 0: the second field of its
            // first line is 0, and no line carries 20, the x the first lap ended on.
            string[] lap = File.ReadAllLines(Path.Combine(play.Data, "Level_1.0.txt"));
            Assert.Equal("0", lap[0].Split(' ')[1]);
            Assert.DoesNotContain(lap, line => line.Split(' ')[1] == "20");
            Assert.NotNull(GameObject.Find("GoldenCarrot"));
        }
    }
}

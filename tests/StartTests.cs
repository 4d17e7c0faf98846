/*
 * Covers the opening scenes: the splash timeline, the story intro, the thunder intro and a smoke
 * run of every scene. Each test loads a scene through Play, advances time with waits or keys, and
 * checks which renderers are on, the audio log lines and the loaded level. Returning players are
 * marked through the KeepPlayDays pref, and this changes where Splash and Intro lead.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1–3: splash, story intro, thunder intro.</summary>
    public class StartTests
    {
        [Fact]
        public void Splash_shows_ads_then_logo_then_intro_for_a_first_time_player()
        {
            // A first-time player sees ads for the first seconds, then the logo from about 3 s,
            // then Intro at about 6 s.
            var play = new Play("Splash");
            play.Do("wait 1");
            var splash = GameObject.Find("Splash").GetComponent<Splash>();
            Assert.True(splash.ads.enabled);
            Assert.False(splash.logo.enabled);
            play.Do("wait 2");
            Assert.False(splash.ads.enabled);
            Assert.True(splash.logo.enabled);
            play.Do("wait 3");
            Assert.Equal("Intro", Application.loadedLevelName);
            Play.NoExceptions();
        }

        [Fact]
        public void Splash_goes_to_the_menu_for_a_returning_player_and_a_key_skips_to_it()
        {
            // Two days of play mark a returning player, and the splash leads to the menu instead
            // of the intro. A key at 0.5 s skips straight to it.
            var returning = Play.With("Splash", () => PlayerPrefs.SetInt("KeepPlayDays", 2));
            returning.Do("wait 5.5");
            Assert.Equal("Menu", Application.loadedLevelName);

            var skipping = new Play("Splash");
            skipping.Do("wait 0.5", "key Space");
            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void Splash_of_the_tv_build_shows_the_controller_hint_and_the_joystick_opens_the_current_level()
        {
            // The TV build shows the controller hint in place of the logo at 2.1 s and the logo by
            // 5.1 s. Two joystick presses then open the dialog of the saved current level 2.
            var play = Play.Started(() =>
            {
                Play.PlayedToday();
                PlayerPrefs.SetInt("CurrentLevel", 2);
                PlayerPrefs.SetInt("Level_1.2Unlocked", 0);
            }, "--tv");
            play.Do("wait 2.1");
            var splash = GameObject.Find("Splash").GetComponent<Splash>();
            Assert.True(splash.recommendController.enabled && !splash.logo.enabled);
            play.Do("wait 3");
            Assert.True(!splash.recommendController.enabled && splash.logo.enabled);

            play.Do("wait 4", "key JoystickButton0", "wait 1", "key JoystickButton0", "wait 1");
            Assert.Contains("shows UI/levelDlg: Beach Run", play.Do("screen"));
        }

        [Fact]
        public void Intro_shows_the_boards_with_their_sounds_and_sizes_then_loads_the_menu()
        {
            var play = new Play("Intro");
            // The first board plays its sound and is scaled to the texture's pixel size. The
            // second board follows about 4 s later, and the menu loads within 48.2 s.
            string log = play.Do("wait 4.2");
            Assert.Contains("audio: Intro plays switchLight", log);
            Transform pic = GameObject.Find("introPic").transform;
            Texture board = pic.renderer.material.mainTexture;
            Assert.Equal("storyboards1", board.name);
            Assert.Equal(new Vector3(board.width, board.height, 1), pic.localScale);

            log = play.Do("wait 4");
            Assert.Contains("audio: Intro plays bunnyAmazing", log);
            Assert.Equal("storyboards2", pic.renderer.material.mainTexture.name);
            Assert.Equal(pic.renderer.material.mainTexture.width, pic.localScale.x);

            play.Do("wait 40");
            Assert.Equal("Menu", Application.loadedLevelName);
            Play.NoExceptions();
        }

        [Fact]
        public void Intro_skip_works_only_for_a_returning_player()
        {
            var first = new Play("Intro");
            // A first-time player's skip tap is refused and logged. One day of play is enough for
            // the skip to load the menu.
            Assert.Contains("takes no tap", first.Do("wait 1", "tap skipBtn", "wait 1"));
            Assert.Equal("Intro", Application.loadedLevelName);

            var returning = Play.With("Intro", () => PlayerPrefs.SetInt("KeepPlayDays", 1));
            returning.Do("wait 1", "tap skipBtn");
            Assert.Equal("Menu", Application.loadedLevelName);
        }

        [Fact]
        public void Thunder_intro_flashes_three_times_then_loads_the_next_scene_and_a_key_goes_back_to_the_map()
        {
            var play = new Play("Splash");
            // Seven seconds give three thunder flashes before the next scene loads. A key instead
            // returns to the menu and saves map 15 to open.
            string log = play.Do("load IntroNext", "wait 7");
            Assert.Equal(3, log.Split('\n').Count(l => l == "audio: IntroNext plays thunderSound"));
            Assert.Equal("IntroScene_Washup", Application.loadedLevelName);

            play.Do("load IntroNext", "wait 1", "key Space");
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(15, PlayerPrefs.GetInt("GoToMap"));
        }

        [Fact]
        public void Start_every_scene_builds_and_runs_ten_seconds()
        {
            var play = new Play("Splash");
            foreach (string scene in Host.Scenes.Order)
            {
                // Every scene must survive a Space press and ten seconds. Splash and IntroNext are
                // exempt because they move on to another scene in that time.
                play.Do("load " + scene, "key Space", "wait 10");
                Assert.True(Application.loadedLevelName == scene || scene == "Splash" || scene == "IntroNext", scene);
            }
        }
    }
}

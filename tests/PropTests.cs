/*
 * Checks the game's props by starting Level_1.1, mostly through Play.Racing so the race is already
 * running, and firing enter, stay, exit and bump commands at named props. Results are read from
 * the player's Rigidbody and parent, prop materials and colliders, particle counts, PlayerPrefs
 * and the audio lines in the command log. The music test starts from Splash to hear the whole
 * sequence, and the last test covers the Menu and EndScene props.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Job 26: the level props, and the props of the menu and the end scenes.</summary>
    public class PropTests
    {
        /// <summary>
        /// Both properties look up the Player-tagged object on every read.
        /// </summary>
        static Transform Player => Play.Player.transform;
        static Rigidbody Body => Play.Player.rigidbody;

        [Fact]
        public void Level_props_cannon_snaps_the_player_to_the_barrel_and_launches_it_and_tap_mode_waits_for_a_key()
        {
            var play = Play.Racing("Level_1.1");
            // Tilting the cannon 45 degrees makes its up axis diagonal, so the launch is checked
            // as 30 times that axis rather than a fixed vector.
            GameObject.Find("Cannon").transform.rotation = Quaternion.Euler(0, 0, -45);
            string log = play.Do("enter Cannon");
            Vector3 barrelUp = GameObject.Find("Cannon").transform.up;
            Assert.Equal(30 * barrelUp, Body.velocity);
            Assert.Equal(40, Play.Get<ParticleSystem>("Cannon/particles").emitted);
            Assert.Contains("audio: GameController plays sound", log);

            play.Do("wait 0.2");
            // With requireTap the player is held kinematic and parented to the barrel until Space,
            // then launched with the same 30-times-up velocity.
            Play.Get<Cannon>("Cannon").requireTap = true;
            Body.velocity = Vector3.zero;
            play.Do("enter Cannon", "wait 0.5");
            Assert.True(Body.isKinematic);
            Assert.Same(GameObject.Find("Cannon").transform, Player.parent);
            play.Do("key Space", "wait 0.1");
            Assert.False(Body.isKinematic);
            Assert.Null(Player.parent);
            Assert.Equal(30 * barrelUp, Body.velocity);
        }

        [Fact]
        public void Level_props_fan_pushes_swing_carries_and_a_jump_leaves_it_and_a_fast_fall_opens_the_speed_gate()
        {
            var play = Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("FirstSwing", 0));
            play.Do("stay Fan");
            // One physics step inside the fan adds 100 times fixedDeltaTime to the upward speed,
            // for example 2 at a step of 0.02.
            Assert.Equal(100 * Time.fixedDeltaTime, Body.velocity.y, 3);

            // The swing takes over the speed the player enters with, here 8 along x, while the
            // player rides it kinematic.
            Body.velocity = new Vector3(8, 0, 0);
            play.Do("enter Swing", "wait 0.5");
            Transform swing = GameObject.Find("Swing").transform;
            Assert.Same(swing, Player.parent);
            Assert.True(Body.isKinematic);
            Vector3 swingSpeed = swing.gameObject.rigidbody.velocity;
            Assert.Equal(new Vector3(8, 0, 0), swingSpeed);
            play.Do("touch 900 100 Began");
            Assert.Null(Player.parent);
            // The jump adds 10 up and 5 right to the swing's speed, so (8, 0, 0) becomes (13, 10,
            // 0).
            Assert.Equal(swingSpeed + Vector3.up * 10 + Vector3.right * 5, Body.velocity);

            Body.velocity = new Vector3(0, -10, 0);
            // Falling at 10 leaves the gate's target solid; at 30 the target turns into a trigger
            // and the gate's own collider is removed.
            play.Do("enter SpeedGate");
            Assert.False(Play.Get<Collider>("SpeedGate/target").isTrigger);
            Body.velocity = new Vector3(0, -30, 0);
            play.Do("enter SpeedGate");
            Assert.True(Play.Get<Collider>("SpeedGate/target").isTrigger);
            Assert.Null(GameObject.Find("SpeedGate").collider);
        }

        [Fact]
        public void Level_props_barrier_crate_ring_crate_and_tnt_break()
        {
            var play = Play.Racing("Level_1.1");
            // The barrier reference is taken before the bump so its break effect can still be read
            // after the object is gone.
            Barrier barrier = Play.Get<Barrier>("Barrier");
            Assert.Contains("audio: GameController plays barrierSmashSound", play.Do("bump Barrier"));
            Assert.Null(GameObject.Find("Barrier"));
            Assert.True(barrier.breakVfx.isPlaying);

            Body.velocity = new Vector3(10, 0, 0);
            play.Do("enter Crate");
            // Breaking the crate cuts the speed to a tenth, 10 to 1.
            Assert.Equal(new Vector3(1, 0, 0), Body.velocity);
            Assert.Null(GameObject.Find("Crate"));

            // Ring crate pieces are unparented and made non-kinematic, then are removed by 1.1
            // seconds.
            play.Do("enter RingCrate");
            GameObject piece = GameObject.Find("Piece0");
            Assert.Null(piece.transform.parent);
            Assert.False(piece.rigidbody.isKinematic);
            play.Do("wait 1.1");
            Assert.Null(GameObject.Find("Piece0"));

            // The player stands 2 units along +x from the TNT at rest, so the blast must push it
            // away along +x and upward.
            Player.position = GameObject.Find("TNT").transform.position + new Vector3(2, 0, 0);
            Body.velocity = Vector3.zero;
            play.Do("enter TNT");
            Assert.True(Body.velocity.x > 0 && Body.velocity.y > 0);
            Assert.Null(GameObject.Find("TNT"));
            Assert.True(GameObject.Find("explosion(Clone)") != null);
        }

        [Fact]
        public void Level_props_golden_carrot_is_kept_once_a_level_and_gone_on_the_next_load()
        {
            var play = Play.Racing("Level_1.1", () => PlayerPrefs.SetInt("TotalGoldenCarrots", 4));
            string log = play.Do("enter GoldenCarrot");
            Assert.Equal(1, PlayerPrefs.GetInt("Level_1.1GoldenCarrot"));
            Assert.Equal(5, PlayerPrefs.GetInt("TotalGoldenCarrots"));
            Assert.Contains("audio: Player plays win", log);
            // A second enter finds no contact, so the carrot counts once and the total stays 5.
            Assert.Contains("no contact", play.Do("enter GoldenCarrot"));
            play.Do("wait 5.5");
            Assert.Null(GameObject.Find("GoldenCarrot"));

            // Reloading the level with quick restart again shows no carrot, since
            // Level_1.1GoldenCarrot is saved.
            PlayerPrefs.SetInt("QuickRestart", 1);
            play.Do("load Level_1.1", "wait 0.1");
            Assert.Null(GameObject.Find("GoldenCarrot"));
            Assert.Equal(5, PlayerPrefs.GetInt("TotalGoldenCarrots"));
        }

        [Fact]
        public void Level_props_ambient_music_loops_plays_random_ambience_then_the_tense_loop_and_the_outros()
        {
            var play = new Play("Splash");
            // Loading the level without quick restart runs the pre-race part, where the ambient
            // loop and one of four random clips play; Space moves the music on to musicLoop.
            string log = play.Do("load Level_1.1", "wait 4");
            Assert.Contains("audio: Music plays ambientLoop (loop)", log);
            Assert.Matches("audio: Music plays randomAmbientSounds[0-3]", log);
            log = play.Do("key Space", "wait 5");
            Assert.Contains("audio: Music plays musicLoop (loop)", log);
            Assert.DoesNotMatch("randomAmbientSounds", play.Do("wait 3"));
            Assert.Contains("audio: Music plays winMusic", play.Do("enter FinishFlag"));
            Assert.False(Play.Get<AudioSource>("Music").loop);
        }

        [Fact]
        public void Level_props_move_blink_fade_follow_and_go()
        {
            var play = Play.Racing("Level_1.1");
            Transform plane = GameObject.Find("Plane").transform, wake = GameObject.Find("WakeFollow").transform;
            float y = plane.position.y;
            Material eyes = Play.Get<Renderer>("EyeBlink").material;
            play.Do("wait 0.1");
            Vector2 offset = eyes.mainTextureOffset;
            play.Do("wait 0.5");
            Assert.NotEqual(y, plane.position.y);
            // The plane bobs around a height of 2, staying within a third of a unit either way.
            Assert.InRange(plane.position.y, 2 - 1f / 3, 2 + 1f / 3);
            Assert.NotEqual(offset, eyes.mainTextureOffset);
            plane.position += Vector3.right * 7;
            play.Do("wait 0.1");
            Assert.Equal(plane.position.x, wake.position.x, 3);

            Material fade = Play.Get<Renderer>("FadeTexture").material;
            // Inside the trigger the material fades below half alpha; after exit it comes back up.
            play.Do("enter FadeTexture", "wait 0.5");
            float faded = fade.color.a;
            Assert.True(faded < 0.5f);
            play.Do("exit FadeTexture", "wait 0.5");
            Assert.True(fade.color.a > faded);

            Transform text = GameObject.Find("LandingText").transform, shadow = GameObject.Find("BlobShadow").transform;
            Assert.Null(text.parent);
            Assert.Null(shadow.parent);
            Player.position += new Vector3(5, 0, 0);
            play.Do("wait 0.1");
            // Text and shadow are unparented yet follow the player, 2 above and 1 below.
            Assert.Equal(Player.position + new Vector3(0, 2, 0), text.position);
            Assert.Equal(Player.position + new Vector3(0, -1, 0), shadow.position);
            Assert.Null(GameObject.Find("DestroyAfter"));
        }

        [Fact]
        public void Level_props_of_the_menu_and_end_scenes_scale_flash_hide_and_turn()
        {
            var menu = Play.Returning("Menu");
            Transform bg = GameObject.Find("CharacterSelectBG").transform;
            menu.Do("wait 0.1");
            // The background's x scale is its z scale times 1024/768, for example z 3 gives x 4.
            Assert.Equal(1024f / 768 * bg.localScale.z, bg.localScale.x, 3);
            Assert.Equal(0.75f, GameObject.Find("MapScale").transform.localScale.x, 3);
            Material flash = Play.Get<Renderer>("LevelFlash").material;
            float alpha = flash.color.a;
            menu.Do("wait 0.3");
            Assert.NotEqual(alpha, flash.color.a);
            // The level flash alpha changes over time and stays between 0 and 0.5.
            Assert.InRange(flash.color.a, 0, 0.5f);
            menu.Do("wait 1");
            Assert.DoesNotContain("obstacle", menu.Do("screen"));

            var end = new Play("EndScene");
            Transform cam = GameObject.Find("Main Camera").transform, ship = GameObject.Find("EndCruiser").transform;
            end.Do("wait 1.5");
            Assert.Equal(15, cam.eulerAngles.y, 0);
            // After 1.5 s the end camera faces 15 degrees, and the cruiser's height is
            // sin(Time.time) divided by 3.
            Assert.Equal(Mathf.Sin(Time.time) / 3, ship.position.y, 3);
            Play.NoExceptions();
        }
    }
}

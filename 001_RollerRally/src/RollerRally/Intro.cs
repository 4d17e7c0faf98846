/*
 * Plays a timed storyboard intro, then loads the scene at build index 1. Start runs as a
 * coroutine: each step swaps the texture on introPic through GoNextBoard, shows or hides it with
 * TogglePic, plays sound effects, and waits a fixed time before the next step. GoNextBoard always
 * calls ChangeSize after the swap, so the quad's scale follows each new texture. Two audio sources
 * are used: bgm for background clips, and the component's own audio for layered effects and
 * voices. The skip button and the end of the sequence both reach the menu through GotoMenu.
 */
using UnityEngine;
using System.Collections;

namespace RollerRally {
    public class Intro : MonoBehaviour
    {
        [SerializeField]
        Btn skipBtn;
        [SerializeField]
        Transform introPic;
        [SerializeField]
        Texture[] storyboards;
        [SerializeField]
        AudioSource bgm;
        [SerializeField]
        AudioClip houseLoop;
        [SerializeField]
        AudioClip beachLoop;
        [SerializeField]
        AudioClip windLoop;
        [SerializeField]
        AudioClip switchLight;
        [SerializeField]
        AudioClip shocked;
        [SerializeField]
        AudioClip imagine;
        [SerializeField]
        AudioClip bird01;
        [SerializeField]
        AudioClip bird02;
        [SerializeField]
        AudioClip bird03;
        [SerializeField]
        AudioClip ring;
        [SerializeField]
        AudioClip pickup;
        [SerializeField]
        AudioClip landing;
        
        [SerializeField]
        AudioClip bunnySit;
        [SerializeField]
        AudioClip bunnyAmazing;
        [SerializeField]
        AudioClip bunnyRead;
        [SerializeField]
        AudioClip bunnyHappy;
        [SerializeField]
        AudioClip bunnyLetsgo;
        [SerializeField]
        AudioClip bunnyDude;
        [SerializeField]
        AudioClip bunnyDisco;
        [SerializeField]
        AudioClip bunnyAhhh;
        
        [SerializeField]
        AudioClip olafUn;
		[SerializeField]
		AudioClip olafWow;
        [SerializeField]
        AudioClip olafAwesome;
        [SerializeField]
        AudioClip olafLetsgo;
        [SerializeField]
        AudioClip olafNanana;
        [SerializeField]
        AudioClip olafDude;
        [SerializeField]
        AudioClip olafAhhh;
        [SerializeField]
        AudioClip olafWelcome;
        
		[SerializeField]
		AudioClip arnieBeShocked;
        [SerializeField]
        AudioClip arnieAwesome;
        [SerializeField]
        AudioClip arnieLetsgo;
        [SerializeField]
        AudioClip arnieAhhh;
        [SerializeField]
        AudioClip arnieWelcome;
        [SerializeField]
        AudioClip arnieNanana;
        [SerializeField]
        AudioClip arniePhew;
        
        [SerializeField]
        AudioClip gertDude;
        [SerializeField]
        AudioClip gertLetsgo;
        [SerializeField]
        AudioClip gertAwesome;
        [SerializeField]
        AudioClip gertPotato;
        [SerializeField]
        AudioClip gertWow;
        [SerializeField]
        AudioClip gertAhhh;
        [SerializeField]
        AudioClip gertWelcome;
        
        /// <summary>
        /// The waits in this coroutine add up to 44.5 seconds, so the menu loads about that long
        /// after the scene starts unless the skip button is used first. Loading the new scene
        /// destroys this object, which ends the coroutine wherever it is.
        /// </summary>
        IEnumerator Start()
        {
            // A missing "KeepPlayDays" preference reads as 0, so a first run keeps the skip
            // button's collider off and the intro has to play through.
            if (PlayerPrefs.GetInt ("KeepPlayDays", 0) == 0) {
                skipBtn.collider.enabled = false;
            }
            
            // GotoMenu is registered even when the collider is off, so switching the collider on
            // is enough to allow skipping.
            skipBtn.Init(GotoMenu);
            
            bgm.volume = 0.5f;
            yield return new WaitForSeconds(3f);
            
            TogglePic(false);
            yield return new WaitForSeconds(0.5f);
            
            bgm.volume = 0.2f;
            // Storyboard indices 1 to 9 are used and index 0 never is, so the array needs at least
            // ten entries. Before this first swap, the picture shows whatever texture the material
            // held at scene start.
            GoNextBoard(1);
            TogglePic(true);
            audio.PlayOneShot(switchLight);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(bunnySit);
            yield return new WaitForSeconds(3f);
            
            TogglePic(false);
            yield return new WaitForSeconds(0.5f);
            
            GoNextBoard(2);
            TogglePic(true);
            // Stops the clip bgm started with. The beach loop further on is played as a one-shot,
            // at the 0.5 volume set here.
            bgm.Stop();
            bgm.volume = 0.5f;
            audio.PlayOneShot(shocked);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(bunnyAmazing);
            yield return new WaitForSeconds(2f);
            
            TogglePic(false);
            yield return new WaitForSeconds(0.5f);
            
            GoNextBoard(3);
            TogglePic(true);
            audio.PlayOneShot(bunnyRead);
            yield return new WaitForSeconds(3f);
            
            TogglePic(false);
            yield return new WaitForSeconds(0.5f);
            
            GoNextBoard(4);
            TogglePic(true);
            
            audio.PlayOneShot(imagine);
            yield return new WaitForSeconds(1f);
            // PlayOneShot plays the clip once without looping, unlike the wind clip below, which
            // is assigned and started with Play.
            bgm.PlayOneShot(beachLoop);
            audio.PlayOneShot(bird01);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(bird02);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(bird03);
            yield return new WaitForSeconds(1.5f);
            audio.PlayOneShot(bunnyHappy);
            yield return new WaitForSeconds(2f);
            
            TogglePic(false);
            audio.PlayOneShot(ring);
            yield return new WaitForSeconds(1.5f);
            audio.PlayOneShot(ring);
            yield return new WaitForSeconds(1.5f);
            audio.PlayOneShot(pickup);
            GoNextBoard(5);
            TogglePic(true);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(olafUn);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(bunnyDude);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(bunnyLetsgo);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(olafWow);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(olafAwesome);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(olafLetsgo);
            yield return new WaitForSeconds(1f);
            
            TogglePic(false);
            
            // Assigning a new clip replaces whatever bgm was playing, and the volume is raised to
            // full for the wind.
            bgm.clip = windLoop;
            bgm.volume = 1;
            bgm.Play();
            yield return new WaitForSeconds(1f);
            
            GoNextBoard(6);
            TogglePic(true);
            audio.PlayOneShot(arniePhew);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(bunnyAmazing);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(gertWow);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(olafWow);
            yield return new WaitForSeconds(1.5f);
            // The texture is swapped here while the picture stays visible, so the cut happens
            // without the usual blank pause.
            GoNextBoard(7);
            // One-shots started in the same frame play on top of each other, so these voices sound
            // together as a chorus.
            audio.PlayOneShot(olafNanana);
            audio.PlayOneShot(arnieNanana);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(bunnyDisco);
            yield return new WaitForSeconds(0.5f);
            audio.PlayOneShot(gertPotato);
            yield return new WaitForSeconds(3f);
            
            TogglePic(false);
            bgm.Stop();
            
            // This swap is made while the picture is hidden. The new board only appears after the
            // landing sound and a one-second wait.
            GoNextBoard(8);
            audio.PlayOneShot(landing);
            yield return new WaitForSeconds(1f);
            TogglePic(true);
            audio.PlayOneShot(bunnyHappy);
            audio.PlayOneShot(olafAwesome);
            audio.PlayOneShot(arnieAwesome);
            audio.PlayOneShot(gertAwesome);
            yield return new WaitForSeconds(1f);
            audio.PlayOneShot(arnieLetsgo);
            audio.PlayOneShot(gertLetsgo);
            audio.PlayOneShot(olafLetsgo);
            audio.PlayOneShot(bunnyLetsgo);
            yield return new WaitForSeconds(1f);
            
            GoNextBoard(9);
            audio.PlayOneShot(bunnyAhhh);
            audio.PlayOneShot(olafAhhh);
            audio.PlayOneShot(arnieAhhh);
            audio.PlayOneShot(gertAhhh);
            yield return new WaitForSeconds(4f);
            
            GotoMenu();
        }
        
        /// <summary>
        /// Shows or hides the picture by enabling its renderer. The texture and scale are left
        /// unchanged.
        /// </summary>
        private void TogglePic(bool isOpen) {
            
            if (isOpen) {
                introPic.renderer.enabled = true;
            } else {
                introPic.renderer.enabled = false;
            }
        }
        
        /// <summary>
        /// Sets the quad's scale to the texture's size in pixels, which keeps each board's aspect
        /// ratio. For example, a 1024×768 texture gives a scale of (1024, 768, 1), so the scene's
        /// camera framing must suit pixel-sized objects.
        /// </summary>
        private void ChangeSize() {
            introPic.localScale = new Vector3(
                                    introPic.renderer.material.mainTexture.width, 
                                    introPic.renderer.material.mainTexture.height, 
                                    1f
                                    );
        }
        
        /// <summary>
        /// The texture has to be assigned before ChangeSize runs, because ChangeSize reads its size
        /// from the material.
        /// </summary>
        private void GoNextBoard(int index) {
            introPic.renderer.material.mainTexture = storyboards[index];
            ChangeSize();
            
        }
        
        private void GotoMenu() {
            // Loads the scene at build index 1 in the build settings, so the scene order there
            // decides which scene this leads to.
            Application.LoadLevel(1);
        }
    }
}

/*
 * Shows a level button's saved state and routes clicks either to an unlock dialog or to starting
 * the level. Start reads two PlayerPrefs entries keyed by the level name. From them it picks the
 * material, one star renderer, the flash and the golden carrot, and reports earned medals to the
 * main camera. It also stores lock and carrot flags as "0"/"1" strings, which Click then reads to
 * choose its message.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LevelButton : MonoBehaviour
{
    public string levelTitle;
    public string levelToLoad;
    public Material lockedLevelMat;
    public Material unlockedLevelMat;
    public Renderer star1;
    public Renderer star2;
    public Renderer star3;
    public Renderer star4;
    public Renderer goldenCarrot;
    public Renderer flash;
    public bool startUnlocked;
    /// <summary>
    /// Holds "1" or "0" from Start and is passed along in the ShowLevel message.
    /// </summary>
    private string carrotUnlocked;
    private string levelLocked;

    public virtual void Start()
    {
        if (PlayerPrefs.GetInt(RuntimeServices.op_Addition(this.levelToLoad, "GoldenCarrot")) == 1)
        {
            this.goldenCarrot.enabled = true;
            this.carrotUnlocked = "1";
        }
        else
        {
            this.goldenCarrot.enabled = false;
            this.carrotUnlocked = "0";
        }
        // GetInt returns 0 when the key is absent, so a level enabled only by startUnlocked reads
        // as 0.
        int percentCompleted = PlayerPrefs.GetInt(RuntimeServices.op_Addition(this.levelToLoad, "Unlocked"));
        // A stored key unlocks the level whatever its value, and so does startUnlocked.
        if (PlayerPrefs.HasKey(RuntimeServices.op_Addition(this.levelToLoad, "Unlocked")) || this.startUnlocked)
        {
            base.renderer.material = this.unlockedLevelMat;
            this.levelLocked = "0";
            if (percentCompleted == 1)
            {
                this.star1.enabled = true;
                this.star2.enabled = false;
                this.star3.enabled = false;
                this.star4.enabled = false;
                this.flash.enabled = false;
                Camera.main.SendMessage("AddBronzeMedal");
            }
            else if (percentCompleted == 2)
            {
                this.star1.enabled = false;
                this.star2.enabled = true;
                this.star3.enabled = false;
                this.star4.enabled = false;
                this.flash.enabled = false;
                Camera.main.SendMessage("AddSilverMedal");
            }
            else if (percentCompleted == 3)
            {
                this.star1.enabled = false;
                this.star2.enabled = false;
                this.star3.enabled = true;
                this.star4.enabled = false;
                this.flash.enabled = false;
                Camera.main.SendMessage("AddGoldMedal");
            }
            else
            {
                // Any other stored value, 0 included, shows the fourth star with the flash and
                // reports no medal; e.g. a stored 4 lands here.
                this.star1.enabled = false;
                this.star2.enabled = false;
                this.star3.enabled = false;
                this.star4.enabled = true;
                this.flash.enabled = true;
            }
        }
        else
        {
            this.star1.enabled = false;
            this.star2.enabled = false;
            this.star3.enabled = false;
            this.star4.enabled = false;
            base.renderer.material = this.lockedLevelMat;
            this.flash.enabled = false;
            this.levelLocked = "1";
        }
    }

    public virtual void Click()
    {
        // levelLocked is set only in Start; before that it is null, and a click takes the
        // ShowLevel branch.
        if (this.levelLocked == "1")
        {
            Debug.Log(RuntimeServices.op_Addition("Go to purchase, levelToLoad=", this.levelToLoad));
            Camera.main.SendMessage("ShowUnlockSceneDlg", this.levelToLoad);
        }
        else
        {
            // The array carries level name, title and carrot flag, in that order.
            Camera.main.SendMessage("ShowLevel", new[] { this.levelToLoad, this.levelTitle, this.carrotUnlocked });
        }
    }

    public virtual void Main()
    {
    }
}

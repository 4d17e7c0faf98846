/*
 * Drives a shop dialog that pages through characters and can swap to a full-screen info page.
 * InitShopUI stores the per-character names and info texts and wires the buttons, so it has to run
 * before ShowPage. ShowPage reads those arrays alongside the serialized textures and page dots,
 * all by one shared index. The info button hides this dialog and shows the info page; clicking the
 * info page or pressing Escape reverses it, with isShowingInfo recording which of the two is up.
 */
using UnityEngine;
using System;
using ITween;

namespace RollerRally
{
    public class ShopUI : Dlg
    {
        [SerializeField]
        private TextMesh characterName;
        [SerializeField]
        private GameObject lockMark;
        [SerializeField]
        private GameObject[] pageDots;
        [SerializeField]
        private GameObject pageMark;
        [SerializeField]
        private Texture[] characterInfoTexs;
        /// <summary>
        /// Filled by InitShopUI and indexed in step with characterInfoTexs and pageDots, so every
        /// array needs an entry for each page index passed to ShowPage.
        /// </summary>
        private string[] characterNames;
        private string[] characterInfoTexts;
        [SerializeField]
        private Btn infoBtn;
        [SerializeField]
        private Btn infoPage;
        [SerializeField]
        private Btn leftBtn;
        [SerializeField]
        private Btn rightBtn;

        /// <summary>
        /// True only while the info page replaces this dialog; Update checks it so Escape does
        /// nothing otherwise.
        /// </summary>
        private bool isShowingInfo;

        private Action onSelectingCharacter;

        public void InitShopUI(string[] infoTexts, string[] names, Action onLeftBtn, Action onRightBtn, Action onSelectCharacter)
        {
            characterInfoTexts = infoTexts;
            characterNames = names;
            if (Config.defaultFont != null)
            {
                characterName.font = Config.defaultFont;
            }
            Debug.Log(Config.defaultFont);
            leftBtn.Init(onLeftBtn);
            rightBtn.Init(onRightBtn);
            // The info button opens the info page, and a click on the info page itself closes it
            // again.
            infoBtn.Init(ShowCharacterInfo);
            infoPage.Init(HideCharacterInfo);
            onSelectingCharacter = onSelectCharacter;
        }

        public void ShowCharacterInfo()
        {
            this.Hide();
            infoPage.Show();
            isShowingInfo = true;
        }

        public void HideCharacterInfo()
        {
            Show();
            infoPage.Hide();
            isShowingInfo = false;
        }

        public void HideAll()
        {
            Hide();
            infoPage.Hide();
            isShowingInfo = false;
        }

        public void HideAll(float time) {
            Hide(time);
            infoPage.Hide(time);
            isShowingInfo = false;
        }

        public void OnSelectCharacter()
        {
            onSelectingCharacter();
        }

        public void ShowPage(int i, bool isUnocked, bool isBeChosen)
        {
            // Slides the page marker over 0.5 seconds to the selected dot, shifted one unit along
            // local z.
            iTween.MoveTo(pageMark, iTween.Hash("position", pageDots[i].transform.localPosition + Vector3.forward, "time", 0.5f, "islocal", true));
            info.text = characterInfoTexts[i];
            characterName.text = characterNames[i];
            infoPage.renderer.material.mainTexture = characterInfoTexs[i];

            // Locked: show the info text and lock mark along with the confirm button. Unlocked:
            // hide both, and show confirm only if this character is not already the chosen one.
            if (!isUnocked)
            {
                info.gameObject.SetActive(true);
                lockMark.SetActive(true);
                confirmBtn.Show();
            }
            else
            {
                info.gameObject.SetActive(false);
                lockMark.SetActive(false);
                Debug.Log(isBeChosen);
                if (isBeChosen)
                {
                    confirmBtn.Hide();
                }
                else
                {
                    confirmBtn.Show();
                }
            }
        }

        /// <summary>
        /// Paired with the OnHide overrides, so the arrow and info buttons are enabled only while
        /// this dialog is shown.
        /// </summary>
        public override void OnShow()
        {
            infoBtn.enabled = true;
            leftBtn.enabled = true;
            rightBtn.enabled = true;
        }

        public override void OnHide()
        {
            infoBtn.enabled = false;
            leftBtn.enabled = false;
            rightBtn.enabled = false;
        }

        public override void OnHide(float time)
        {
            infoBtn.enabled = false;
            leftBtn.enabled = false;
            rightBtn.enabled = false;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && isShowingInfo)
            {
                Debug.Log(Input.inputString);
                HideCharacterInfo();
            }
        }
    }
}

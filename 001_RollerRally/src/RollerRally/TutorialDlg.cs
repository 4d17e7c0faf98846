/*
 * Steps through tutorial pages, each pairing a text from InitTutorialDlg with a serialized texture
 * at the same index. ShowNextPage advances, and past the last page it either hides the dialog and
 * runs the optional finish callback or wraps back to page 0, depending on isHideWhenFinished.
 */
using UnityEngine;
using System;

namespace RollerRally
{
    public class TutorialDlg : Dlg
    {
        [SerializeField]
        private bool isHideWhenFinished;
        [SerializeField]
        private Renderer pic;
        [SerializeField]
        private Texture[] tutorialTex;

        private string[] tutorialTexts;
        /// <summary>
        /// Starts at 0 and is advanced before display, so the first ShowNextPage shows page 1; with
        /// three texts, index 2 becomes 3 and triggers the end case.
        /// </summary>
        private int index;

        private Action onFinished;

        public void ShowNextPage()
        {
            index++;
            if (index < tutorialTexts.Length)
            {
                info.text = tutorialTexts[index];
                pic.material.mainTexture = tutorialTex[index];
            }
            else
            {
                if (isHideWhenFinished)
                {
                    Hide();
                   
                    if (onFinished != null)
                    {
                        onFinished();
                    }
                }
                else
                {
                    index = 0;
                    info.text = tutorialTexts[index];
                    pic.material.mainTexture = tutorialTex[index];
                }
            }
        }

        public void SetTex(int i)
        {
            index = i;
            pic.material.mainTexture = tutorialTex[i];
        }

        public void InitTutorialDlg(string[] tutorials)
        {
            tutorialTexts = tutorials;
        }

        public void InitTutorialDlg(string[] tutorials, Action OnFinished)
        {
            tutorialTexts = tutorials;
            onFinished = OnFinished;
        }
    }
}

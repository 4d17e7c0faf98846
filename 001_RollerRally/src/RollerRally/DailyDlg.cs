/*
 * Holds a text mesh whose text callers replace through InitTalkContent.
 */
using UnityEngine;

namespace RollerRally
{
    public class DailyDlg : Dlg
    {
        [SerializeField]
        TextMesh talkContent;
        
        public void InitTalkContent(string text) {
            talkContent.text = text;
        }
    }
}

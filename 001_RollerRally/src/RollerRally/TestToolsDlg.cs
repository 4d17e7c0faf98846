/*
 * Debug dialog with three buttons, each running a caller-supplied action set by InitTestToolsDlg,
 * for adding a boost, a teleport or a reborn.
 */
using UnityEngine;
using System;

namespace RollerRally
{
    public class TestToolsDlg : Dlg
    {
        public Btn AddBoostBtn;
        public Btn AddTeleportBtn;
        public Btn AddRebornBtn;

        public void InitTestToolsDlg(Action addBoost, Action addTeleport, Action addReborn)
        {
            AddBoostBtn.Init(addBoost);
            AddTeleportBtn.Init(addTeleport);
            AddRebornBtn.Init(addReborn);
        }
    }
}

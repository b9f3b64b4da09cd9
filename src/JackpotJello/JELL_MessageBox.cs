/*
 * Plays a press sound before the base message-box touch behaviour runs, each time the box is
 * touched.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    public class JELL_MessageBox : IGB_MessageBox
    {
        [SerializeField]
        protected AudioClip _pressSound;

        override protected void TouchMessageBox()
        {
            IGB_SoundManager.PlaySFX(_pressSound);
            base.TouchMessageBox();
        }
    }
}

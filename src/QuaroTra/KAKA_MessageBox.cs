/*
 * Message box subclass that plays a sound effect after the base class deactivates the box.
 */
namespace LordeLix.QuaroTra {
    using LordeLix.IGCommon_2_48;
    using UnityEngine;

    public class KAKA_MessageBox : IGB_MessageBox {

        [SerializeField] protected AudioClip _msgBxSFX;

        protected override void DeactivateMessageBox() {
            base.DeactivateMessageBox();
            IGB_SoundManager.PlaySFX(_msgBxSFX, 0, -1);
        }
    }
}

/*
 * Developer button that shows or hides the force-win button holder on each release. Outside demo
 * mode combined with testing mode, it destroys its own GameObject.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;


namespace LordeLix.AllThe7s
{
    public class AT7_DevButton : IGB_Button
    {
        [SerializeField]
        protected GameObject _forceButtonHolder;

        protected override void Awake()
        {
            // Destroy is deferred to the end of the frame, so base.Awake still runs on this object
            // afterwards.
            if (!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode)
            {
                Destroy(gameObject);
            }

            base.Awake();
        }

        protected override void MouseReleased()
        {
            if (!_forceButtonHolder.activeSelf)
            {
                _forceButtonHolder.SetActive(true);
            }
            else
            {
                _forceButtonHolder.SetActive(false);
            }

            base.MouseReleased();
        }
    }
}

/*
 * Destroys its GameObject at Start unless testing mode and demo mode are both on.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.AllThe7s
{
    public class AT7_DebugTool : MonoBehaviour
    {
        protected void Start()
        {
            if(!ITGGameAttributes.isTestingMode || !IG_MainGame.DemoMode)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
        }
    }
}

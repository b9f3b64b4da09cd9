/*
 * Collects every button child under this object, including inactive ones, gives each its array
 * index and a reference back to this parent, then selects the first when selectFirstByDefault is
 * set and at least one child exists.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.GulliversReels
{
    public class GroupButtonParent : IGB_GroupButtonParent
    {
        protected override void Start()
        {
            buttonGroup = GetComponentsInChildren<IGB_GroupButtonChild>(true);

            // assign required values to the buttonGroup
            if (buttonGroup != null)
            {
                for (int i = 0; i < buttonGroup.Length; i++)
                {
                    buttonGroup[i]._index = i;
                    buttonGroup[i]._groupParent = this;
                }
            }

            if ((buttonGroup.Length > 0) && selectFirstByDefault)
            {
                ButtonGroupHandler(0);
            }
        }
    }
}

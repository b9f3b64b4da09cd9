using System;

namespace LordeLix.ReelMonsters
{
    /// <summary>
    /// Carries the anchor index the Monster Munch spinner landed on.
    /// </summary>
    public class REMO_MF2_ProceduralSpinnerEventArgs : EventArgs
    {
        public int index;

        public REMO_MF2_ProceduralSpinnerEventArgs(int index)
        {
            this.index = index;
        }
    }
}

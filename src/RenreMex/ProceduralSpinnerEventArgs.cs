using System;

namespace LordeLix.RenreMex 
{
    /// <summary>
    /// Event args used for the procedural event system
    /// </summary>
    public class ProceduralSpinnerEventArgs : EventArgs
    {
        /// <summary>
        /// Index into the spinner's anchors that it stopped on, as passed to StopSpinning.
        /// </summary>
        public int index;

        public ProceduralSpinnerEventArgs(int index)
        {
            this.index = index;
        }
    }
}

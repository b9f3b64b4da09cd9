namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Key of the paytable: the symbol ids of one payline. Two entries with the same ids are
    /// equal, so a payline built from a reel line finds its value in the paytable dictionary.
    /// </summary>
    public class IG_PaylineEntry
    {
        protected int[] _payline;

        public IG_PaylineEntry(int[] payline)
        {
            _payline = payline;
        }

        public int[] GetPayline()
        {
            return _payline;
        }

        public override bool Equals(object obj)
        {
            IG_PaylineEntry other = obj as IG_PaylineEntry;

            if (other == null || other._payline.Length != _payline.Length)
            {
                return false;
            }

            for (int i = 0; i < _payline.Length; i++)
            {
                if (other._payline[i] != _payline[i])
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;

            for (int i = 0; i < _payline.Length; i++)
            {
                hash = hash * 31 + _payline[i];
            }

            return hash;
        }
    }
}

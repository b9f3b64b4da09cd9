/*
 * Data for UpdateUI: stake carries the manager's base amount, and largestIndex is the index of the
 * biggest multiplier.
 */
namespace LordeLix.JackpotJello
{
	public class JELL_W_Event_UpdateUI
	{
		public readonly int stake;

		public readonly int largestIndex;

		public JELL_W_Event_UpdateUI(int stake, int largestIndex)
		{
			this.stake = stake;
			this.largestIndex = largestIndex;
		}
	}
}

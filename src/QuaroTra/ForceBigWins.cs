/*
 * On a mouse click, asks KK_BigWinListener to force the big-win stage chosen in the inspector,
 * mapping each BigWinStages value onto the BigWinStage of the same name.
 */
namespace LordeLix.QuaroTra
{
    using IGCommon_2_48;
	using UnityEngine;

	public class ForceBigWins : MonoBehaviour
	{
		[SerializeField] protected BigWinStages _stage;
		[SerializeField] protected int _totalWin;
		[SerializeField] protected string _totalWinText = string.Empty;
		protected void OnMouseUpAsButton()
		{
			switch(_stage)
			{
				case BigWinStages.JACKPOT_WIN:
					KK_BigWinListener.ForceBigWin(BigWinStage.JACKPOT_WIN, 1337, null);
					break;
				case BigWinStages.SMALL_WIN:
					KK_BigWinListener.ForceBigWin(BigWinStage.SMALL_WIN, 1337, null);
					break;
				case BigWinStages.MEDIUM_WIN:
					KK_BigWinListener.ForceBigWin(BigWinStage.MEDIUM_WIN, 1337, null);
					break;
				case BigWinStages.LARGE_WIN:
					KK_BigWinListener.ForceBigWin(BigWinStage.LARGE_WIN, 1337, null);
					break;
				// Any stage not matched above falls back to ANY_WIN.
				default:
					KK_BigWinListener.ForceBigWin(BigWinStage.ANY_WIN, 1337, null);
					break;
			}
		}
	}
}

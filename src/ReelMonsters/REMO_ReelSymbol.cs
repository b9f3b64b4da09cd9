using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_ReelSymbol : IGB_ReelSymbol
	{
		#region Protected Methods
		/// <summary>
		/// An enum's GetHashCode returns its underlying value, so MiniGame1 compares as 11.
		/// </summary>
		protected override void HandleChangingToFeature(object sender, System.EventArgs e)
		{
			// Handle all feature symbols in their own way.
			// We don't want to transform on spinning to the Mini Game 1 feature symbol.
			if (_symbolIndex != REMO_ReelSet.SymbolIDs.MiniGame1.GetHashCode())
			{
				base.HandleChangingToFeature(sender, e); //Default behaviour
			}
		}
		#endregion
	}
}

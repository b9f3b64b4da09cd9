/*
 * Disables the Animators on this object and its children, inactive ones included.
 */
using UnityEngine;

namespace LordeLix.ReelMonsters
{
    public class REMO_ExtraSymbols : MonoBehaviour
    {
		private Animator[] _symbolAnimators = new Animator[3];

		/// <summary>
		/// Finds the symbol animators and disables them.
		/// </summary>
		public void SwitchOffAnimators ()
		{
			// The three-slot array is replaced by the search result, so its length follows
			// whatever is found.
			_symbolAnimators = GetComponentsInChildren<Animator> (true);
			for (int i = 0; i < _symbolAnimators.Length; i++)
			{
				if (_symbolAnimators [i] != null)
				{
					_symbolAnimators [i].enabled = false;
				}
			}

		}
    }
}

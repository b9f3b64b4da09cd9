/*
 * Lights a row of glow objects one at a time, like a filling bar. _currentBarValue holds the index
 * of the last lit glow, or -1 when none is lit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LordeLix.RenreMex
{
	public class CAAH_CashCatchGlow : MonoBehaviour
	{
		#region Inspector made references

		[SerializeField]
		private List<GameObject> _glows;

		#endregion

		#region private vars

		private int _currentBarValue = -1;

		public int currentBarValue
		{
			get
			{
				return _currentBarValue;
			}
		}

		#endregion

		#region MonoBehaviour Callbacks

		private void Awake()
		{
			// Expects _glows to hold at least as many entries as this transform has children.
			for (int i = 0; i < transform.childCount; i++)
			{
				_glows[i].SetActive(false);
			}
		}

		#endregion

		#region Public Custom Methods

		public void ActivateNextGlow()
		{
			// The index is incremented before use, so the first call after a reset lights entry 0.
			_currentBarValue++;

			_glows[_currentBarValue].SetActive(true);
		}

		public void ResetGlow()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				_glows[i].SetActive(false);
			}

			_currentBarValue = -1;
		}

		public void ActivateSpecificGlow(int index)
		{
			ResetGlow();

			// Example: index 3 resets the row, then lights entries 0, 1 and 2, leaving
			// _currentBarValue at 2.
			for (int i = 0; i < index; i++)
			{
				ActivateNextGlow();
			}

			_currentBarValue = index - 1;
		}

		#endregion

	}
}

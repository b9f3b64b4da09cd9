/*
 * Shows or hides a set of force objects on each click, like a drop-down, and keeps itself only
 * when demo mode and testing mode are both on.
 */
namespace LordeLix.QuaroTra
{
	using IGCommon_2_48;
	using UnityEngine;

	public class ForceBigWinsDropDown : MonoBehaviour
	{
		[SerializeField] protected GameObject[] _forces;
		private bool _isOpen;

		private void Awake()
		{
			// If either flag is off, the whole object is destroyed, so the drop-down never
			// appears.
			if (!IG_MainGame.DemoMode || !LORVARENGameAttributes.isTestingMode) { Destroy(this.gameObject); }

			_isOpen = false;
		}
		protected void OnMouseUpAsButton()
		{
			if (!_isOpen)
			{
				_isOpen = true;
				foreach (GameObject g in _forces)
				{
					g.SetActive(true);
				}
			}
			else if(_isOpen)
			{
				_isOpen = false;
				foreach (GameObject g in _forces)
				{
					g.SetActive(false);
				}
			}
		}
	}

}

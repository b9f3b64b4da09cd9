/*
 * Keeps _pressedButton active while this component is enabled and hides it on disable. Update
 * turns it back on every frame, so hiding it elsewhere lasts at most one frame.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters
{
	public class REMO_WinLineMarkers : MonoBehaviour
	{
		[SerializeField]
		private GameObject _pressedButton;

        private void OnEnable()
		{
			if(_pressedButton != null)
			{
				_pressedButton.SetActive(true);
			}
		}

		private void Update()
		{
			if(isActiveAndEnabled)
			{
				_pressedButton.SetActive(true);
			}
		}

        private void OnDisable()
		{
			if(_pressedButton != null)
			{
				_pressedButton.SetActive(false);
			}
		}
	}
}

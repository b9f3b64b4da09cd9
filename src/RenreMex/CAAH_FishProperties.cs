/*
 * Switches a fish between its alive and dead visuals and keeps the alive flag in step with the
 * visuals. Every enable resets the fish to alive.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
	public class CAAH_FishProperties : MonoBehaviour
	{
		#region Inspector made references

		[SerializeField]
		private GameObject _aliveFish;

		[SerializeField]
		private GameObject _deadFish;

		#endregion

		#region private vars

		/// <summary>
		/// The flag can be set directly through the alive property without changing the visuals.
		/// </summary>
		private bool _alive = true;

		public bool alive
		{
			set
			{
				_alive = value;
			}
			get
			{
				return _alive;
			}
		}

		#endregion

		#region MonoBehaviour Callbacks

		void OnEnable()
		{
			EnableFish();
		}

		#endregion

		#region Public Custom Methods

		public void EnableFish()
		{
			_aliveFish.SetActive(true);
			_deadFish.SetActive(false);

			_alive = true;
		}

		public void DisableFish()
		{
			_aliveFish.SetActive(false);
			_deadFish.SetActive(true);
			
			_alive = false;
		}
		
		#endregion
	}
}

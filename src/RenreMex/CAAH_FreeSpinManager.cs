using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH FreeSpin manager.
	/// A class used to manage how free spins should look and act
	/// </summary>
	public class CAAH_FreeSpinManager : MonoBehaviour
	{
		/// <summary>
		/// This script only ever switches these on; leaving free spins does not turn them back off.
		/// </summary>
		[SerializeField]
		private GameObject[]	_freeSpinsOBjectsToTurnOn;				/// <summary>Objects that are switched on when free spins start</summary>

		/// <summary>
		/// These are only ever switched off here, when the free spin count is zero or below.
		/// </summary>
		[SerializeField]
		private GameObject[]	_freeSpinsOBjectsToTurnOff;				/// <summary>Objects that are switched off when free spins end</summary>

		private Animator		_freeSpinAnimator;						/// <summary>Animator to control which animation should be played</summary>

		private Animator		_backgroundAnimator;					/// <summary>Animator to control which animation should be played</summary>

		[SerializeField]
		private AudioClip		_freeSpinAudio;							/// <summary>Sound played while free spins are active</summary>

		/// <summary>
		/// Called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
			// Read in Awake, so CAAH_GlobalReferences.instance and its sceneReferences must
			// already be set, otherwise this throws.
			_freeSpinAnimator = CAAH_GlobalReferences.instance.sceneReferences.freeSpinAnimator;

			_backgroundAnimator = CAAH_GlobalReferences.instance.sceneReferences.backgroundAnimator;

			// Removing before adding keeps this instance subscribed to the static event at most
			// once.
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
			IG_FreeSpinManager.FreeSpinsChanged += HandleFreeSpinsChanged;
		}

		void Start()
		{
			// Applies the current count once, so the scene matches even before any change event
			// arrives.
			SetFreeSpinState(IG_FreeSpinManager.FreeSpins > 0);
		}

		private void HandleFreeSpinsChanged(object sender, IG_Event_FreeSpinChangedArgs e)
		{
			// Any positive count means free spins are on; zero or less means they are off.
			SetFreeSpinState(e.FreeSpins > 0);
		}

		private void SetFreeSpinState(bool active)
		{
			if(active)
			{
				// Each trigger is paired with a reset of the opposite one, so a pending trigger
				// from the other state cannot fire afterwards.
				_freeSpinAnimator.SetTrigger("EnterFreeSpin");
				_freeSpinAnimator.ResetTrigger("LeaveFreeSpin");
				_backgroundAnimator.SetTrigger("EnterFreeSpin");
				_backgroundAnimator.ResetTrigger("LeaveFreeSpin");
				// The check keeps each count change during free spins from starting another copy
				// of the sound.
				if(!IGB_SoundManager.IsSFXPlaying(_freeSpinAudio))
				{
					IGB_SoundManager.PlaySFX(_freeSpinAudio);
				}

				for(int i = 0; i < _freeSpinsOBjectsToTurnOn.Length; i++)
				{
					_freeSpinsOBjectsToTurnOn[i].SetActive(true);
				}
			}
			else
			{
				_freeSpinAnimator.ResetTrigger("EnterFreeSpin");
				_freeSpinAnimator.SetTrigger("LeaveFreeSpin");
				_backgroundAnimator.SetTrigger("LeaveFreeSpin");
				_backgroundAnimator.ResetTrigger("EnterFreeSpin");
				IGB_SoundManager.StopSFX(_freeSpinAudio);
				for(int i = 0; i < _freeSpinsOBjectsToTurnOff.Length; i++)
				{
					_freeSpinsOBjectsToTurnOff[i].SetActive(false);
				}
			}

			// Runs on both branches, entering and leaving free spins alike.
			IGB_SoundManager.StartTheme("MainGame");
		}

		/// <summary>
		/// Called when the script MonoBehaviour is destroyed.
		/// Clean up references to event handlers
		/// </summary>
		void OnDestroy()
		{
			// The event is static and outlives this object; without removal it would keep calling
			// into a destroyed component.
			IG_FreeSpinManager.FreeSpinsChanged -= HandleFreeSpinsChanged;
		}
	}
}

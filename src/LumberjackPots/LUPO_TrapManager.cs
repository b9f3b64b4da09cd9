using UnityEngine;

namespace LordeLix.LumberjackPots {
	/// <summary>
	/// Drives one trap's animator through trigger, overcome and stop triggers, with optional
	/// re-layering of its children.
	/// </summary>
	public class LUPO_TrapManager : MonoBehaviour {

		[SerializeField]
		private Animator _trapAnimator;

		[SerializeField]
		private AudioClip _triggerTrapAnimSound;

		[SerializeField]
		private AudioClip[] _overcomeTrapAnimSound;

		[SerializeField]
		private string _triggerTrapAnim = string.Empty;

		[SerializeField]
		private string _overcomeTrapAnim = string.Empty;

		[SerializeField]
		private string _stopTrapAnim = string.Empty;

		[SerializeField]
		private LUPO_LayerNameAndOrder[] _childrenLayerManager;

		[SerializeField]
		private int _orderInLayer = 16;

		[SerializeField]
		private string _layerName = "Default";

		[SerializeField]
		private bool _changeLayerWhenTriggered;

		private void Awake () {
			if (_trapAnimator == null) {
				_trapAnimator = GetComponent<Animator> ();
			}
		}

		public void StartTriggerAnim () {
			//called a step before policeman land on the trap

			if (_changeLayerWhenTriggered) {
				// The layer is changed before the trigger, so the animation already renders above
				// the reels.
				ChangeSortingLayer ();
			}

			_trapAnimator.SetTrigger (_triggerTrapAnim);
			IGCommon_2_48.IGB_SoundManager.PlaySFX(_triggerTrapAnimSound);
		}

		public void StartOvercomeAnim () {
			//called when the policeman lands on the trap, to make a pose or an animation

			_trapAnimator.SetTrigger (_overcomeTrapAnim);

			for (int i = 0; i < _overcomeTrapAnimSound.Length; i++) {
				// All overcome clips start together, with no delay between them.
				IGCommon_2_48.IGB_SoundManager.PlaySFX(_overcomeTrapAnimSound[i]);
			}
		}

		public void StopAnim () {
			//it is supposed to be called only at the end of the game, to reset the trap animation
			_trapAnimator.SetTrigger (_stopTrapAnim);
		}

		public void ChangeSortingLayer () {
			//change the layer of the trap and the children of the trap above the reel symbols, not to be covered

			if (_childrenLayerManager != null) {
				for (int i = 0; i < _childrenLayerManager.Length; i++) {
					_childrenLayerManager [i].SetLayering (_layerName, _orderInLayer);
				}
			}
		}
	}
}

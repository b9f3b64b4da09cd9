/*
 * Debug version of the spin-count button that is kept only in demo and testing mode. Pressing it
 * opens a count input. Accepting sets the spin count, sets demo cash credit to exactly that many
 * total bets with zero bonus, and can create an object that returns minigames to the main game. It
 * also applies a clamped custom time scale and exposes the prevent-minigames toggle through static
 * calls on the last awakened instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.IGCommon_2_48
{
	public class IGB_DebugAutospinSelectButton : IGB_AutospinSelectButton
	{
		protected const int				DEFAULT_SPINS			= 99;
		protected const float 			MINIMUM_TIMESCALE	 	= 0.1f;
		protected const float 			MAXIMUM_TIMESCALE	 	= 10f;
	
		// *Attach in inspector
		[SerializeField]
		protected GameObject 		 	_spinCountInputObject;
		[SerializeField]
		protected InputField 			_inputField;
		[SerializeField]
		protected Toggle				_autoExitMinigamesToggle;
		[SerializeField]
		protected Toggle				_preventMinigamesToggle;
		[SerializeField]
		protected Toggle				_useTimeScaleToggle;
		[SerializeField]
		protected InputField			_timeScaleInputField;
		
		protected float 				_customTimeScale;
		protected IGB_DebugPreventMinigames _preventMinigamesScript;
		/// <summary>
		/// Set in Awake; Clear and GetPreventMinigamesOnReel act on the most recently awakened
		/// button through it.
		/// </summary>
		protected static IGB_DebugAutospinSelectButton _instance;
		
		protected override void Awake()
		{
			// Destroy takes effect at the end of the frame, so base.Awake and the instance
			// assignment still run.
			if(!IG_MainGame.DemoMode || !ITGGameAttributes.isTestingMode) {
				Destroy(gameObject);
			}
			
			base.Awake();
			
			_instance = this;
		}
		
		protected override void MouseReleased()
		{
			base.MouseReleased();
			
			_spinCountInputObject.gameObject.SetActive(true);
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			// Re-enabling removes any prevent-minigames object left by an earlier accepted spin.
			if (_preventMinigamesScript != null) {
				Destroy(_preventMinigamesScript.gameObject);
			}
		}
		
		public virtual void AcceptSpin()
		{
			if(IG_MainGame.DemoMode && ITGGameAttributes.isTestingMode)
			{
				// Input that cannot be parsed falls back to 99 spins.
				if(!int.TryParse(_inputField.text, out spinsNumber)) {
					spinsNumber = DEFAULT_SPINS;
				}
				
				IGB_AutospinPanel.instance.ChooseSpinCount(spinsNumber);		
				_spinCountInputObject.gameObject.SetActive(false);		
								
				Debug.Log("Spin count selected: " + spinsNumber);
				
				// Credit covers exactly the chosen spins: 20 spins at a TotalBet of 50 gives 1000.
				IG_DemoClient.cashCredit = spinsNumber * IG_BetManager.TotalBet;
				ITGNetworker.SetDummyInt("BookKeeping_CashCredit", IG_DemoClient.cashCredit);
				IG_DemoClient.bonusCredit = 0;
				ITGNetworker.SetDummyInt("BookKeeping_BonusCredit", IG_DemoClient.bonusCredit);
				
				// Raised here so that credit listeners see the new demo balance.
				IG_SlotNetworker.ZZ_RaiseCreditUpdatedEvent(IG_DemoClient.cashCredit, 0);
				
				if(_autoExitMinigamesToggle.isOn) {
					GameObject preventMiniGames = new GameObject("PreventMinigames");
					_preventMinigamesScript = preventMiniGames.AddComponent<IGB_DebugPreventMinigames>();
				}
			}
		}
		
		public virtual void CancelSpin()
		{
			if (_preventMinigamesScript != null) {
				Destroy(_preventMinigamesScript.gameObject);
			}
			
			_spinCountInputObject.gameObject.SetActive(false);
			
			IGB_AutospinPanel.SelectDefaultButton();
		}
		
		// Resets debug features between scenes
		public static void Clear()
		{
			_instance.CancelSpin();
			
			_instance._useTimeScaleToggle.isOn 			= false;
			_instance._autoExitMinigamesToggle.isOn 	= false;
			_instance._preventMinigamesToggle.isOn 		= false;
			
			Time.timeScale = 1f;
			_instance._customTimeScale = 1f;
		}
		
		public virtual void CustomTimeScaleChanged()
		{
			if(_useTimeScaleToggle.isOn)
			{
				if(_instance!=null && float.TryParse(_timeScaleInputField.text, out _customTimeScale)) {
					// Clamped to the range 0.1 to 10, so 25 becomes 10; when the toggle is off the
					// scale goes back to 1.
					_instance._customTimeScale = Mathf.Clamp(_customTimeScale, MINIMUM_TIMESCALE, MAXIMUM_TIMESCALE);
					Time.timeScale = _instance._customTimeScale;
				}
			}
			else
			{
				Time.timeScale = 1f;
			}
		}
		
		public static bool GetPreventMinigamesOnReel()
		{
			if(_instance!=null) {
				return _instance._preventMinigamesToggle.isOn;
			}
			
			return false;
		}
		
		public virtual void OnDestroy()
		{
			Time.timeScale = 1f;	// reset time scale to default
		}
		
	}
}

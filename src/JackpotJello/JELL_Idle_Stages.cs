using UnityEngine;

using LordeLix.IGCommon_2_48;
namespace LordeLix.JackpotJello
{
	/// <summary>
	/// Base for idle decorations. It maps idle manager events to the begin and end hooks for one or
	/// two stages.
	/// </summary>
	public abstract class JELL_Idle_Stages : MonoBehaviour 
	{
		[SerializeField]
		protected IG_IdleEventType _animationType = IG_IdleEventType.BUTTON_FLASH;
		[Tooltip("If _animationType state != _animationStage2 then we call a second stage")]
		[SerializeField]
		protected IG_IdleEventType _animationStage2 = IG_IdleEventType.BUTTON_FLASH;
		protected bool _animationRunning;
		protected virtual void Awake()
		{
			//listen in for game state and call the needed functions.
			IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
			IGB_IdleManager.OnIdleAnimationEvent += IdleAnimationEventReceived;
			
			IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
			IGB_IdleManager.OnIdleAnimationEnd += IdleAnimationEndReceived;
		}
		
		private void IdleAnimationEventReceived (IG_Event_IdleAnimationEvent evt)
		{
			//animtions dont apply at this stage so dont update them.
			if(evt.EventType == IG_IdleEventType.BUTTON_FLASH && CheckIfCRMState())
			{
				return;
			}
			
			if(evt.EventType == _animationType)
			{
				_animationRunning = true;
				IdleAnimationBegin();
			}
			else if(_animationType != _animationStage2 && evt.EventType == _animationStage2)
			{
				_animationRunning = true;
				IdleAnimationBeginStage2();
			}
		}
		/// <summary>
		/// Check to see if credit is below a bet or the credit is below 100
		/// </summary>
		/// <returns><c>true</c>, if credit is below bet or credit is below 100, <c>false</c> otherwise.</returns>
		private bool CheckIfCRMState()
		{
			// Credit 250 with total bet 300 gives true; with 5 free spins left it gives false.
			return (IG_CreditManager.Credit < 100 ||  IG_CreditManager.Credit < IG_BetManager.TotalBet ) && !(IG_FreeSpinManager.FreeSpins > 0);
		}
		
		private void IdleAnimationEndReceived (IG_Event_IdleAnimationEvent evt)
		{
			// Only the end of the stage-one type stops this object. Both end hooks run, so stage
			// two ends with stage one.
			if(evt.EventType == _animationType)
			{
				_animationRunning = false;
				IdleAnimationEnd();
				IdleAnimationEndStage2();
			}
		}
		
		protected virtual void IdleAnimationBegin(){
			
		}
		protected virtual void IdleAnimationEnd(){
			
		}
		
		protected virtual void IdleAnimationBeginStage2 ()
		{
			
		}
		
		protected virtual void IdleAnimationEndStage2 ()
		{
			
		}
		
		
		protected virtual void OnDestroy()
		{
			IGB_IdleManager.OnIdleAnimationEvent -= IdleAnimationEventReceived;
			IGB_IdleManager.OnIdleAnimationEnd -= IdleAnimationEndReceived;
		}
	}
}

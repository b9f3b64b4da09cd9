/*
 * Rotates the sun each frame with whichever loop delegate is set. The idle loop is a slow steady
 * spin, the free-spin loop is a faster one, and the attract loop follows a curve in the opposite
 * direction. Free-spin manager events and idle begin/end events replace the delegate, and Update
 * calls it when it is not null. Until one of those events fires, the sun does not turn.
 */
using UnityEngine;

using LordeLix.IGCommon_2_48;
namespace LordeLix.JackpotJello
{
	public class JELL_Idle_Sun : JELL_Idle_Stages
	{
		[SerializeField]
		protected GameObject _sunMain;
		[SerializeField]
		protected GameObject _sunRays;
		
		/// <summary>
		/// These are degrees per second for the free-spin and idle loops; _attractBoost multiplies
		/// the attract curve value.
		/// </summary>
		protected float _freeSpinSpeed = 4.5f;
		protected float _idleSpeed = 1.2f;
		protected float _attractBoost = 30f;
		
		[SerializeField]
		protected AnimationCurve _attractMovement;
		protected float _attractTime;
		
		protected Loop _loop;
		protected delegate void Loop();
		
		protected override void Awake ()
		{
			base.Awake ();
			JELL_FreeSpinManager._hasFreeSpinsEvent -= HasFreeSpinsEvent;
			JELL_FreeSpinManager._hasFreeSpinsEvent += HasFreeSpinsEvent;
			
			JELL_FreeSpinManager._endFreeSpinsEvent -= FreeSpinsEndEvent;
			JELL_FreeSpinManager._endFreeSpinsEvent += FreeSpinsEndEvent;
			
			JELL_FreeSpinManager._noFreeSpinsEvent -= NoFreeSpinsEvent;
			JELL_FreeSpinManager._noFreeSpinsEvent += NoFreeSpinsEvent;
		}
		
		protected void HasFreeSpinsEvent()
		{
			// Setting the delegate to null first makes the removals no-ops, so it ends up holding
			// FreeLoop alone.
			_loop = null;
			_loop -= IdleLoop;
			_loop -= FreeLoop;
			_loop += FreeLoop;
		}
		
		protected void NoFreeSpinsEvent()
		{
			_loop = null;
			_loop -= FreeLoop;
			_loop -= IdleLoop;
			_loop += IdleLoop;
		}
		
		protected void FreeSpinsEndEvent()
		{
			_loop = null;
			_loop -= FreeLoop;
			_loop -= IdleLoop;
			_loop += IdleLoop;
		}
		
		
		protected override void IdleAnimationBegin ()
		{
			// Attract replaces the loop only when no free spins remain, so an ongoing free-spin
			// rotation is left alone.
			if(IG_FreeSpinManager.FreeSpins <= 0)
			{
				_loop = null;
				_loop -= AttractLoop;
				_loop += AttractLoop;
			}
		}
		
		protected override void IdleAnimationEnd ()
		{
			_loop = null;
			// Ending the idle animation always falls back to the idle spin.
			_loop -= AttractLoop;
			_loop -= IdleLoop;
			_loop += IdleLoop;
		}
		
		protected void Update()
		{
			if(_loop != null)
			{
				_loop();
			}
		}
		
		
		protected void FreeLoop()
		{
			_sunMain.transform.Rotate(Vector3.forward*(_freeSpinSpeed *Time.deltaTime));
		}
		protected void IdleLoop()
		{
            _sunMain.transform.Rotate(Vector3.forward * (_idleSpeed * Time.deltaTime));
		}
		
		protected void AttractLoop()
		{
			
			_attractTime += Time.deltaTime;
			// The timer wraps at the curve's last key time. For example, keys ending at 2 seconds
			// restart the motion every 2 seconds.
			if(_attractTime > _attractMovement.keys[_attractMovement.length-1].time )
			{
				_attractTime = 0;
			}
			// Each frame turns by the curve value × deltaTime × 30 about Vector3.back, opposite to
			// the idle and free-spin loops.
			_sunMain.transform.Rotate(Vector3.back*(_attractMovement.Evaluate(_attractTime)* (Time.deltaTime*_attractBoost)));
			
		}
		
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Unsubscribes from the free-spin manager's events so they no longer reach this
			// destroyed object.
			JELL_FreeSpinManager._hasFreeSpinsEvent -= HasFreeSpinsEvent;
			
			JELL_FreeSpinManager._endFreeSpinsEvent -= FreeSpinsEndEvent;
			
			JELL_FreeSpinManager._noFreeSpinsEvent -= NoFreeSpinsEvent;
			
		}
	}
}

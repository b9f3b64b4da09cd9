using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// Base for code-driven idle animations. One coroutine calls _running every frame, and the
    /// stage hooks only swap which method it points to.
    /// </summary>
    public abstract class JELL_Idle_ScriptTrigger : JELL_Idle_Stages
	{
		
		protected  IEnumerator _looper;
		protected Running _running; //action to execute in the running function.
		protected delegate void Running();
		
		//base transforms to be assigned in the awake.
		protected Vector3 _localScale;
		protected Vector3 _localRotation;
		protected Vector3 _localPosition;
		
		protected override void Awake ()
		{
			base.Awake ();
			// Loop() is created once. The same enumerator is started and stopped for every idle
			// cycle.
			_looper = Loop();
			// The base transform is captured at load, and ResetToBase restores it.
			_localScale = gameObject.transform.localScale;
			_localRotation = gameObject.transform.localEulerAngles;
			_localPosition = gameObject.transform.localPosition;
		}
		
		/// <summary>
		/// Base class to handle the starting of script animations to keep syncing in each class the same .
		/// </summary>
		protected sealed override void IdleAnimationBegin ()
		{
			if(gameObject.activeSelf)
			{
			_running = new Running(StageOne);
			StartCoroutine(_looper);
			}
		}
		/// <summary>
		/// Base class to handle the end of script animations to keep syncing in each class the same .
		/// </summary>
		protected sealed override void IdleAnimationEnd ()
		{
			StopCoroutine(_looper);
			_running = null;
			ResetToBase();
			
		}
		
		/// <summary>
		/// Stage two only swaps the delegate. It relies on the loop that stage one started.
		/// </summary>
		protected sealed override void IdleAnimationBeginStage2 ()
		{
			if(gameObject.activeSelf)
			{
			_running = new Running(StageTwo);
			}
		}
		
		protected sealed override void IdleAnimationEndStage2 ()
		{
			StopCoroutine(_looper);
			_running = null;
			ResetToBase();
		}
		
		/// <summary>
		/// Create coroutine to handle the updating of values to create the illusion of motion
		/// </summary>
		/// <returns>The loop.</returns>
		protected IEnumerator Loop()
		{
			do
			{
				// A null _running clears _animationRunning, so the loop exits after this frame.
				if(_running != null)
				{
				_running();
				}
				else
				{
					_animationRunning = false;
				}
				yield return new WaitForEndOfFrame(); // update at the end of the frame
			}
			while(_animationRunning);
		}
		/// <summary>
		/// Function to be overridden in children class to call when starting idle to update the values.
		/// </summary>
		protected virtual void StageOne()
		{
			
		}
		
		protected virtual void StageTwo()
		{
			
		}
		/// <summary>
		/// Reset values to Transforms to their base transform upon stopping to try to mitigate jumps or weird values.
		/// </summary>
		protected virtual void ResetToBase()
		{
			transform.localScale = _localScale;
			transform.localEulerAngles = _localRotation;
			transform.localPosition = _localPosition;
		}
	}
}

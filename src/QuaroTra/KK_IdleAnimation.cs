using UnityEngine;
using System.Collections.Generic;			// For using Lists.
using LordeLix.IGCommon_2_48;			// For using IG Common.

namespace LordeLix.QuaroTra {
	// Derive from the base class (IGB_IdleAnimationResponder) for server controlled idle animations.
	public class KK_IdleAnimation : IGB_IdleAnimationResponder {
		
		/// <summary>
		/// Captured on every enable outside a pulse and restored by IdleAnimationEnd, so the pulse
		/// never drifts from the authored scale.
		/// </summary>
		private	Vector3			_startScale;				// Keeps track of the unchanged scale of the object.
		[SerializeField]
		[Header("Animation Settings")]
		private	float			_xPositionOffset;			// How much the X position feeds into the idle animation sin wave.
		[SerializeField]
		private	float			_yPositionOffset;			// How much the Y position feeds into the idle animation sin wave.
		[SerializeField]
		private	float			_cycleOffset;				// How much each card is offset from the next in the idle animation.
		[SerializeField]
		private	float			_scaleMin;					// Minimum scale value during the sin wave.
		/// <summary>
		/// With 0.4, sin times size spans -0.4 to 0.4 before clamping. With _scaleMin at 0, the
		/// target scale runs from 1x to 1.4x the start scale.
		/// </summary>
		[SerializeField]
		private	float			_pulseSize	= 0.4f;			// The multiplier between our scale values in the idle animation loop.
		[SerializeField]
		private	float			_pulseSpeed	= 10.0f;		// How fast our objects pulse.
		/// <summary>
		/// At 60 frames per second the lerp amount is about 0.33 per frame. Below 20 frames per
		/// second it clamps to 1 and snaps to the target.
		/// </summary>
		[SerializeField]
		private	float			_lerpSpeed	= 20.0f;		// The speed of our lerps.
		[SerializeField]
		private	float			_scaleMax	= 1.0f;			// Ceiling of our scaling behaviour.
		[SerializeField]
		private	bool			_isLogo;					// Is this script acting on a logo or regular symbol?
		[SerializeField]
		private bool			_isUIButton;				// Is this a UI button?
		[SerializeField]
		private	bool			_uiButtonAnimate	= true;		// Attract loop on the UI button.

		[SerializeField]
		private Animator		logoAnimator;				// Reference to the logo animation
		
		// Store the initial scale on enable. Mid-pulse the scale is enlarged, so the stored one is kept.
		private void OnEnable() {
			
			// Initialize.
			if (!_idleAnimationRunning) _startScale = transform.localScale;
			
		}

		// Idle animation begin, decides whether UI buttons animate and starts the logo attract.
		protected override void IdleAnimationBegin() {
			
			// If the credit is above our bet and 100 or greater, allow movement. If we are on a freespin, still activate attract sequence.
			if ((IG_CreditManager.Credit >= 100 && IG_CreditManager.Credit >= IG_BetManager.TotalBet) || IG_FreeSpinManager.FreeSpins > 0) { 
				// The else branch is the exact opposite of this test, so a UI button always has
				// its flag set one way or the other. For example, a credit of 150 against a bet of
				// 200 with no free spins stops it.
				if (_isUIButton) _uiButtonAnimate = true;
			}			// Opposite case turns off animation on attract loop
			else if ((IG_CreditManager.Credit < 100 || IG_CreditManager.Credit < IG_BetManager.TotalBet) && (IG_FreeSpinManager.FreeSpins <= 0)) {
				if (_isUIButton) _uiButtonAnimate = false;
			}

			// Logos are driven by their animator and skipped by the scale pulse in Update.
			if (_isLogo)
				logoAnimator.SetBool("PlayAttract", true);			// If this is the logo attract, set the bool so the animator starts.
		}
		
		// Stop the animation and get back to the object's base local scale.
		protected override void IdleAnimationEnd() {
			// Initialize to the initial scale.
			transform.localScale = _startScale;

			if (_isLogo) logoAnimator.SetBool("PlayAttract",false);			// Stop the logo attract.
		}

		/// <summary>
		/// The phase comes from world position, so symbols in different places pulse out of step.
		/// Moving an object shifts its phase.
		/// </summary>
		protected void Update() {
			// If we're animating the UI, and this object allows UI animation, then animate.
			if(!_isLogo && _idleAnimationRunning && _uiButtonAnimate){
				// Calculates a time offset and animation for each instance.
				float		time					= _cycleOffset + (transform.position.x * _xPositionOffset) + (transform.position.y * _yPositionOffset);
				
				// Scales the object over time.
				transform.localScale				= Vector3.Lerp		(transform.localScale, 	// set and animate
				
				// Target scale
				_startScale * (1+Mathf.Clamp(Mathf.Sin((time+Time.time)*_pulseSpeed)*_pulseSize, _scaleMin, _scaleMax)),

				// Lerp amount
				Mathf.Clamp01		(Time.deltaTime* _lerpSpeed));
			}
		}
	}
}

/*
 * Drives a hill's Animator through an integer State parameter. Start picks a jittered delay and
 * starts the idle clip at a random time. Idle begin and end switch to attract or default after
 * that delay. A character-move event for this hill's _location plays a slide with a bounce sound.
 * After the character clip's length it goes back to attract or default, depending on whether the
 * idle animation is still running.
 */
using UnityEngine;
using System.Collections;

using LordeLix.IGCommon_2_48;


namespace LordeLix.JackpotJello
{
	public class JELL_Idle_Hill : JELL_Idle_Stages
	{
		[SerializeField]
		protected AnimationClip _idle;
		[SerializeField]
		protected AnimationClip _attract;
		[SerializeField]
		protected Animator _anim;
		[SerializeField]
		protected float _delayTime;
		[SerializeField]
		protected float _transitionTime = 0.25f;
		[SerializeField]
		protected AnimationClip _character;
		[SerializeField]
		protected int _location = -1;

		[SerializeField]
		protected  AudioClip[] _sounds;
		
		
		/// <summary>
		/// Non-null while a slide is pending, which blocks further slides until HoldForAttract
		/// clears it.
		/// </summary>
		protected IEnumerator HoldLoop;
		protected override void Awake ()
		{
			base.Awake ();
			HoldLoop = null;
			// Removing before adding keeps the handler from being subscribed twice.
			JELL_Idle_CharacterManager.CharacterMove -= HandleCharacterMove;
			JELL_Idle_CharacterManager.CharacterMove += HandleCharacterMove;
			
		}
		
		
		protected void HandleCharacterMove(object sender, JELL_Event_CharacterTrigger e)
		{
			// Only events for this hill's location react, and while a slide is already running the
			// event is ignored.
			if(e._location == _location)
			{
			if(HoldLoop == null)
			{
				_anim.SetInteger("State", (int)AnimationPlaying.IDLE_SLIDE);
				PlayRandomBounce();
				HoldLoop =HoldForAttract();
				StartCoroutine(HoldLoop);
			}	
			}
			
		}
											
		private void PlayRandomBounce()
		{
			int index = IG_Random.RandomRangeInt(0, _sounds.Length);
			IGB_SoundManager.PlaySFX(_sounds[index],0.08f);
			
		}
		protected IEnumerator HoldForAttract()
		{
			
			// Waits out the slide clip before choosing the next state.
			yield return new WaitForSeconds(_character.length);
			
			
			
			
			
				// If the idle animation is still running the hill goes back to attract; otherwise
				// it returns to default.
				if(_animationRunning)
				{
					//hidden character attract loop
					_anim.SetInteger("State",(int) AnimationPlaying.ATTRACT);	
				}
			else
			{
				_anim.SetInteger("State", (int)AnimationPlaying.DEFAULT);
			}
			
			// Clearing the field lets the next matching event start a slide.
			HoldLoop = null;
				
		}
		
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			JELL_Idle_CharacterManager.CharacterMove -= HandleCharacterMove;
		}
		
		protected void Start()
		{
			
			// The delay is jittered by up to ±0.2 and then clamped to [0, idle length]. For
			// example, 0.5 becomes a value in [0.3, 0.7].
			_delayTime = IG_Random.RandomRangeFloat(_delayTime -0.2f, _delayTime+0.2f);
			
			if(_delayTime > _idle.length)
			{
				_delayTime = _idle.length;
			}
			if(_delayTime < 0)
			{
				_delayTime = 0;
			}
			
			
			//Slight idle movement
			_anim.SetInteger("State", (int)AnimationPlaying.DEFAULT);
			// The idle clip starts at a random time, so separate hills are not in step.
			_anim.Play(_idle.name, 0, IG_Random.RandomRangeFloat(0,_idle.length));
		}
		
		protected override void IdleAnimationBegin ()
		{
			StartCoroutine(StartAttract());
		}
		protected IEnumerator StartAttract()
		{
			// Begin and end both wait the same jittered delay before switching state.
			yield return new WaitForSeconds(_delayTime);
			
			_anim.SetInteger("State",(int) AnimationPlaying.ATTRACT);
			
		}
		protected IEnumerator EndAttract()
		{
			yield return new WaitForSeconds(_delayTime);
			_anim.SetInteger("State", (int)AnimationPlaying.DEFAULT);
		}
		
		protected override void IdleAnimationEnd ()
		{
			StartCoroutine(EndAttract());
			
		}
	}
}

/*
 * Animates a set of jello characters after the character manager reports location 7. Each
 * character waits a random delay and appears at a random low start point. It spins toward a random
 * target, splats with particles and a sound once near it, and holds there. It then drops 2 units,
 * hides and starts over. One coroutine steps every character through its own state machine each
 * frame while the idle animation runs, and IdleAnimationEnd stops the coroutine and resets every
 * character.
 */
using UnityEngine;
using System;
using System.Collections;

using LordeLix.IGCommon_2_48;


namespace LordeLix.JackpotJello
{
	public class JELL_Idle_CharacterSplat : JELL_Idle_Stages
	{
		/// <summary>
		/// A character cycles through the states in the order listed and returns to BEGINHOLD after
		/// EXIT.
		/// </summary>
		protected enum JelloState
		{
			BEGINHOLD, ENTER,HOLD,EXIT
		}
		
		/// <summary>
		/// This is per-character state. Because the array holds structs, every change is written
		/// through _jelloMen[i] and not through a local copy.
		/// </summary>
		[Serializable]
		protected struct JelloMan
		{
			public JelloState state;
			public SpriteRenderer _sprite;
			public float timeLeft;
			public Vector3 targetPosition;
			public GameObject man;
			public bool _movingRight;
			/// <summary>
			/// The x and y components are the minimum and maximum of the random wait before the
			/// first entry.
			/// </summary>
			public Vector2 randomStartDelay;
			public ParticleSystem _splat;
			/// <summary>
			/// The distance to the target is refreshed on each ENTER frame and compared with
			/// _reactDist.
			/// </summary>
			public float distance;
			/// <summary>
			/// Set once the splat has played, so each entry gives exactly one burst; it is cleared
			/// on re-entry.
			/// </summary>
			public bool splatted;
		}
		[SerializeField]
		protected JelloMan[] _jelloMen;
		[SerializeField]
		protected AudioClip[] _splatSounds;
		[SerializeField]
		protected AudioClip[] _bounceSounds;
		[SerializeField]
		protected float _rotateSpeed = 99f;
		[SerializeField]
		protected float _fallRotateSpeed = 25f;
		
		[SerializeField]
		protected float _enterSpeed = 2f;
		[SerializeField]
		protected float _exitSpeed = 1.1f;
		[SerializeField]
		protected float _holdTime = 0.5f;
		
		[SerializeField]
		private float _reactDist = 0.45f;
		
		protected override void Awake ()
		{
			base.Awake ();
			// Removing the handler before adding it keeps it from being subscribed twice.
			JELL_Idle_CharacterManager.CharacterMove -= HandleCharacterMove;
			JELL_Idle_CharacterManager.CharacterMove += HandleCharacterMove;
			
			for(int i = 0; i < _jelloMen.Length; i++)
			{
				_jelloMen[i].man.SetActive(false);
				// The particle system lookup sits inside the same check, so it runs only when no
				// sprite was assigned.
				if(_jelloMen[i]._sprite == null)
				{
					_jelloMen[i]._sprite = _jelloMen[i].man.GetComponent<SpriteRenderer>();
					_jelloMen[i]._splat = _jelloMen[i].man.GetComponentInChildren<ParticleSystem>();
				}
			}
		}
		
		private void PlayRandomSplat()
		{
			int index = IG_Random.RandomRangeInt(0, _splatSounds.Length);
			IGB_SoundManager.PlaySFX(_splatSounds[index]);
			
		}
		private void PlayRandomBounce()
		{
			int index = IG_Random.RandomRangeInt(0, _bounceSounds.Length);
			IGB_SoundManager.PlaySFX(_bounceSounds[index]);
			
		}
		
		protected void HandleCharacterMove(object sender, JELL_Event_CharacterTrigger e)
		{
			// Only location 7 starts the loop. Every character is shown, set to BEGINHOLD and
			// given a fresh random delay.
			if(e._location == 7)
			{
				for(int i = 0; i < _jelloMen.Length; i++)
				{
					_jelloMen[i].man.SetActive(true);
					_jelloMen[i].state = JelloState.BEGINHOLD;
					_jelloMen[i]._movingRight = false;
					_jelloMen[i].timeLeft = IG_Random.RandomRangeFloat(_jelloMen[i].randomStartDelay.x, _jelloMen[i].randomStartDelay.y);
		
				}	
				StartCoroutine(Running());
			}
			
		}
		
		protected IEnumerator Running () 
		{
			// The do/while runs the pass at least once and exits after any pass that finishes with
			// _animationRunning false.
			do
			{
				for(int i = 0; i < _jelloMen.Length; i++)
					{
					
					switch (_jelloMen[i].state)
					{
					case	JelloState.BEGINHOLD:
						_jelloMen[i].timeLeft -= Time.deltaTime;
						
						// jello movement stage 1
						if (_jelloMen[i].timeLeft <= 0)
						{
							// 1 frame wait to hide sprites
							yield return new WaitForEndOfFrame();
							// The end-of-frame yield above pauses the whole pass, so the remaining
							// characters skip an update for that frame.
							_jelloMen[i].splatted = false;
							_jelloMen[i].man.SetActive(true);
							_jelloMen[i].state = JelloState.ENTER;
							_jelloMen[i].timeLeft = _holdTime;
							// The target is x in [-1, 1] and y in [-0.7, 0.7]; the start point is
							// x in [-2, 2] and y in [-2.5, -2.2].
							_jelloMen[i].targetPosition = new Vector3( IG_Random.RandomRangeFloat(-1f, 1f),IG_Random.RandomRangeFloat(-0.7f, 0.7f),0f);
							_jelloMen[i].man.transform.position = new Vector3( IG_Random.RandomRangeFloat(-2f, 2f),IG_Random.RandomRangeFloat(-2.5f, -2.2f),0f);
						
							PlayRandomBounce();
							
							// Starting left of or level with the target counts as moving right,
							// which picks Vector3.back as the spin axis both on entry and on exit.
							if(_jelloMen[i].man.transform.position.x <=_jelloMen[i].targetPosition.x)
							{
								_jelloMen[i]._movingRight = true;
							}
							else
							{
								_jelloMen[i]._movingRight = false;
							}
						}
						break;
						
					case	JelloState.ENTER:
						//jello man goes in the bar
						_jelloMen[i].man.transform.position = Vector3.MoveTowards(_jelloMen[i].man.transform.position, _jelloMen[i].targetPosition, _enterSpeed * Time.deltaTime);
						if(_jelloMen[i]._movingRight)
						{
							_jelloMen[i].man.transform.Rotate(Vector3.back * (_rotateSpeed* Time.deltaTime));
						}
						else
						{
							_jelloMen[i].man.transform.Rotate(Vector3.forward * (_rotateSpeed * Time.deltaTime));
						}
						
						// distance check for splat
						_jelloMen[i].distance =Vector3.Distance(_jelloMen[i].man.transform.position, _jelloMen[i].targetPosition);
						// splatted limits the particle burst and sound to one per entry, even
						// though the distance stays under _reactDist for several frames.
						if(_jelloMen[i].distance <_reactDist && !_jelloMen[i].splatted)
						{
							_jelloMen[i].splatted = true;
							_jelloMen[i]._splat.Play();
							//play sound for splat
							PlayRandomSplat();
						}
						
						// MoveTowards lands on the target once the remaining distance fits in one
						// step, so this equality becomes true and the hold begins.
						if(_jelloMen[i].man.transform.position == _jelloMen[i].targetPosition)
						{
							_jelloMen[i].state = JelloState.HOLD;
							_jelloMen[i].timeLeft = _holdTime;
						}
						break;
					case	JelloState.HOLD:
						_jelloMen[i].timeLeft -= Time.deltaTime;
						
						//jello man holds on the bar
						if(_jelloMen[i].timeLeft <=0)
						{
							// The exit target is 2 units straight down from where the character
							// held. For example, (0.3, 0.5) goes to (0.3, -1.5).
							_jelloMen[i].targetPosition = new Vector3(_jelloMen[i].man.transform.position.x, _jelloMen[i].man.transform.position.y - 2f, 0f);
							
							_jelloMen[i].state = JelloState.EXIT;
							_jelloMen[i].timeLeft = _holdTime;
						}
						break;
					case	JelloState.EXIT:
						//jello man then moves down and off the bar
						_jelloMen[i].man.transform.position = Vector3.MoveTowards(_jelloMen[i].man.transform.position, _jelloMen[i].targetPosition, _exitSpeed * Time.deltaTime);
						if(_jelloMen[i]._movingRight)
						{
							_jelloMen[i].man.transform.Rotate(Vector3.back * (_fallRotateSpeed* Time.deltaTime));
						}
						else
						{
							_jelloMen[i].man.transform.Rotate(Vector3.forward * (_fallRotateSpeed * Time.deltaTime));
						}
						// On reaching the exit point the character hides and returns to BEGINHOLD.
						// Its timeLeft is still the _holdTime set on leaving HOLD, so the next
						// entry comes after _holdTime and not after a new random delay.
						if(_jelloMen[i].man.transform.position == _jelloMen[i].targetPosition)
						{
							yield return new WaitForEndOfFrame();
							_jelloMen[i].man.SetActive(false);
							_jelloMen[i].state = JelloState.BEGINHOLD;
							_jelloMen[i]._movingRight = false;
							
						}
						break;
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
			while(_animationRunning);
		}
		protected override void IdleAnimationEnd ()
		{
			// stop the jello animations and reset the values to their base state
			StopAllCoroutines(); 
			// Every character is reset as in the location-7 setup and also gets a fresh start
			// position.
			for(int i = 0; i < _jelloMen.Length; i++)
			{
				_jelloMen[i].man.SetActive(false);
				_jelloMen[i].state = JelloState.BEGINHOLD;
				_jelloMen[i]._movingRight = false;
				_jelloMen[i].timeLeft = IG_Random.RandomRangeFloat(_jelloMen[i].randomStartDelay.x, _jelloMen[i].randomStartDelay.y);
				_jelloMen[i].man.transform.position = new Vector3( IG_Random.RandomRangeFloat(-2f, 2f),IG_Random.RandomRangeFloat(-2.5f, -2.2f),0f);
			}
			
		}
		
		
		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Unsubscribes so the manager's static event no longer calls this destroyed object.
			JELL_Idle_CharacterManager.CharacterMove -= HandleCharacterMove;
		}
	}
}

/*
 * Animates a ring of dice objects that step between fixed slot positions and rotations, flashing
 * random numbers. The spin lasts at least _maxRollTime seconds and continues until a mini-game
 * spin response raises the shared _serverResponded flag. Then the dice snap to their slots, and
 * the result is read from mini-game client data, or in demo mode drawn at random or taken from
 * REMO_MF1_ForceResult. The result is written to the middle text and passed to the callback. Awake
 * stores the instance that the static RollDice reads, so a roll works only between Awake and
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LordeLix.IGCommon_2_48;


namespace LordeLix.ReelMonsters
{
	public class REMO_LapperDiceRoll : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _diceObjects;

		[SerializeField]
		private int[] _currentPositions;

		[SerializeField]
		[Header("--- Number Positions and Rotations ---")]
		private Vector3[] _numberPositions;

		[SerializeField]
		private Vector3[] _numberRotations;

		[SerializeField]
		private TextMesh[] _diceText;

		[SerializeField]
		[Header("--- Roll Variables ---")]
		private int _maxRollTime = 1;

		[SerializeField]
		private float _spinSpeed = 1.0f;

        /// <summary>
        /// Unity does not serialize static fields, so this is runtime state only. The event handler
        /// sets it and RollDice clears it once a roll finishes.
        /// </summary>
        [SerializeField]
        private static bool _serverResponded;

		/// <summary>
		/// Set in Awake, so if several copies exist, the last one to wake is the one RollDice
		/// drives.
		/// </summary>
		private static REMO_LapperDiceRoll _instance = null;

		private void Awake()
		{
			_instance = this;
			// Each die i starts in slot i, so _numberPositions and _numberRotations need at least
			// as many entries as there are dice.
			_currentPositions = new int[_diceObjects.Length];
			for (int i = 0; i < _diceObjects.Length; i++)
			{
				_diceObjects[i].transform.localPosition = _numberPositions[i];
				_diceObjects[i].transform.localRotation = Quaternion.Euler(_numberRotations[i]);
				_currentPositions[i] = i;
			}

            // Removing before adding keeps the handler registered once, even if Awake runs again.
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
            IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;
		}

		/// <summary>
		/// Coroutine that runs one roll and reports the value through diceResult. It throws if no
		/// instance is awake, because every access goes through _instance.
		/// </summary>
		public static IEnumerator RollDice(Action<int> diceResult)
		{
			float timer = 0;
			float[] lerpTimer = new float[_instance._diceObjects.Length];

            int diceIndex = 0;
			int nextIndex = 0;

			for (int i = 0; i < lerpTimer.Length; i++)
			{
				lerpTimer[i] = 0f;
			}

			// Both conditions must be met to stop. With _maxRollTime 1 and a response after 3
			// seconds, the spin lasts about 3 seconds; with no response it never ends.
			while ( timer <= _instance._maxRollTime || !_serverResponded)
			{
                if(!IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Spinning_Loop"))
                {
                    IGB_SoundManager.PlaySFX("RM_Mini_1_Spinning_Loop");
                }
				for (int i = 0; i < _instance._diceObjects.Length; i++)
				{

					// The next die wraps to index 0, so each die moves toward the slot its
					// neighbour holds. With three dice in slots 0,1,2, die 2 heads for slot 0.
					nextIndex = i + 1;
					if(nextIndex == _instance._diceObjects.Length)
					{
						nextIndex = 0;
					}

					_instance._diceObjects[i].transform.localPosition = Vector3.Lerp(_instance._numberPositions[_instance._currentPositions[i]], _instance._numberPositions[_instance._currentPositions[nextIndex]], lerpTimer[i]);
					_instance._diceObjects[i].transform.localRotation = Quaternion.Lerp(Quaternion.Euler(_instance._numberRotations[_instance._currentPositions[i]]), Quaternion.Euler(_instance._numberRotations[_instance._currentPositions[nextIndex]]), lerpTimer[i]);
					// Progress grows by frame time times _spinSpeed, so with _spinSpeed 1 one step
					// between slots takes about a second.
					lerpTimer[i] += Time.deltaTime * _instance._spinSpeed;
					if(lerpTimer[i] >= 1)
					{
						for (int j = 0; j < _instance._currentPositions.Length; j++)
						{
                            diceIndex = IG_Random.RandomInt(6) + 1;

							if (_instance._currentPositions[i] == 2)
							{
                                _instance._diceText[i].text = diceIndex.ToString();
							}

							_instance._currentPositions[i]++;
							if(_instance._currentPositions[i] == _instance._currentPositions.Length)
							{
								_instance._currentPositions[i] = 0;
							}
						}
						// Restarting progress begins this die's next step from its updated slot.
						lerpTimer[i] = 0f;
					}
				}
				timer += Time.deltaTime;
				yield return null;
			}

            if (IGB_SoundManager.IsSFXPlaying("RM_Mini_1_Spinning_Loop"))
            {
                IGB_SoundManager.StopSFX("RM_Mini_1_Spinning_Loop");
            }
			// The lerp can stop part-way through a step, so every die is snapped to its current
			// slot before the result is shown.
			for (int i = 0; i < _instance._diceObjects.Length; i++)
			{
				_instance._diceObjects[i].transform.localPosition = _instance._numberPositions[_instance._currentPositions[i]];
				_instance._diceObjects[i].transform.localRotation = Quaternion.Euler(_instance._numberRotations[_instance._currentPositions[i]]);
			}

            diceIndex = IG_MiniGameClient.GetData<byte>("Reel_Monster_Slots_Trail_Dice_Result");

			if (IG_MainGame.DemoMode)
			{
                diceIndex = IG_Random.RandomInt(6) + 1;

				// forcedResult is -1 when nothing is forced, otherwise 0-based. A forced 2 shows
				// as 3.
				if (REMO_MF1_ForceResult.forcedResult != -1)
				{
					diceIndex = REMO_MF1_ForceResult.forcedResult + 1;
				}
			}

            // The result always goes to text index 1, so _diceText needs at least two entries.
            _instance._diceText[1].text = diceIndex.ToString();
            diceResult(diceIndex);

            // Clearing the flag makes the next roll wait for a fresh server response.
            _serverResponded = false;
		}

        private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
        {
            // Only responses for mini-game 1 that report a spin count; every other event leaves
            // the flag unchanged.
            if (e.CurrentMiniGameNumber == 1)
            {
                if(e.SpinResponded)
                {
                    _serverResponded = true;
                }
            }
        }

        private void OnDestroy()
		{
			// After this, any call to RollDice throws, because it reads _instance.
			_instance = null;
            IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
		}
	}
}

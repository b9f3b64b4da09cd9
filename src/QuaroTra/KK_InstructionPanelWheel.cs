/*
 * Loops an instruction wheel through five moves. Each step shows that move's label sprite, its
 * multiplier text and a green and red pattern on the segments, then waits _delayBetweenChange. On
 * enable the multipliers are fetched from the mini-game client, from the paytable key in demo mode
 * and the multipliers key otherwise. At stage 0 they are not fetched and the text stays blank.
 * Every enable restarts the cycle from the first move, and disabling stops it.
 */
using System.Collections;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
	public class KK_InstructionPanelWheel : MonoBehaviour
	{
		/// <summary>
		/// One row per move and one column per segment; 0 gives the green sprite and 1 the red.
		/// With twelve columns, at most twelve segments can be used.
		/// </summary>
		private int[,] _wheelSegmentOrder = { {0,0,0,1,0,0,0,0,0,1,0,0}, 
								  {0,0,1,0,0,0,1,0,0,0,1,0},
								  {0,1,0,1,0,1,0,1,0,1,0,1},
								  {0,1,1,1,0,1,1,1,0,1,1,1},
								  {0,1,1,1,1,1,0,1,1,1,1,1} };
		[SerializeField]
		protected TextMesh _multiplierText;
		[SerializeField]
		protected SpriteRenderer[] _segments;
		[SerializeField]
		protected Sprite _greenSprite;
		[SerializeField]
		protected Sprite _redSprite;
		[SerializeField]
		protected SpriteRenderer _moveText;
		[SerializeField]
		protected Sprite[] _moveTextOptions;
		[SerializeField]
		protected float _delayBetweenChange;

		private Coroutine _cycleCoroutine;

		private int[] _multipliers;
		private const int NUMBER_OF_MOVES = 5;

		protected void OnEnable()
		{
			if (IGB_GameStageHandler.CurrentStage != 0)
			{
				if(IG_MainGame.DemoMode)
				{
					_multipliers = IG_MiniGameClient.GetData<int[]>("KarateKash_FightKlub_Paytable");
				}
				else
				{
					_multipliers = IG_MiniGameClient.GetData<int[]>("KarateKash_FightKlub_Multipliers");
				}
			}
			if(_cycleCoroutine != null)
			{
				StopCoroutine(_cycleCoroutine);
			}
			_cycleCoroutine = StartCoroutine(CycleWheels());
		}

		private IEnumerator CycleWheels()
		{
			while(true)
			{
				for (int i = 0; i < NUMBER_OF_MOVES; i++)
				{
					if(IGB_GameStageHandler.CurrentStage != 0)
					{
						_multiplierText.text = "x" + _multipliers[i];
					}
					else
					{
						_multiplierText.text = string.Empty;
					}

					_moveText.sprite = _moveTextOptions[i];
					for (int j = 0; j < _segments.Length; j++)
					{
						if(_wheelSegmentOrder[i,j] == 0)
						{
							_segments[j].sprite = _greenSprite;
						}
						else
						{
							_segments[j].sprite = _redSprite;
						}
					}
					yield return new WaitForSeconds(_delayBetweenChange);
				}
			}
		}

		protected void OnDisable()
		{
			if(_cycleCoroutine != null)
			{
				StopCoroutine(_cycleCoroutine); 
			}
		}
	}
} // namespace LordeLix.QuaroTra

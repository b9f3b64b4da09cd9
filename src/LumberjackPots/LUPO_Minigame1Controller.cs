/*
 * Runs the tree-picking minigame: it resets the display when resumed, tracks the two-press tree
 * choice reported by the trees, sends the pick through LUPO_Minigame1ServerCommunication and, when
 * the minigame-1 response event arrives, plays the chop, reveals every tree's result and shows the
 * win. The static wrappers forward to the single instance stored in Awake, so they have nothing to
 * reach before Awake or after OnDestroy. In demo mode the controller invents the result before the
 * request, passes it through the communication object and ends the minigame once the response
 * returns. Update runs only between resume and pick, driving the idle tree animation.
 */
using UnityEngine;
using System;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
	public class LUPO_Minigame1Controller : MonoBehaviour
	{
		#region Variables
		[SerializeField] private TextMesh _betText;
		[SerializeField] private TextGameObject _winText;
		[SerializeField] private GameObject _freeSpinWinText;
		[SerializeField] private TextGameObject _instructionText;
		[SerializeField] private LUPO_TreeToPick[] _treeManager;
		[SerializeField] private Animator _lumberpeterAnimator;
		[SerializeField] private GameObject _leafParticles;
		[SerializeField] private Animator _squirrel;
		[SerializeField] private LUPO_Minigame1ServerCommunication _serverCommunication;

		[SerializeField] private string _firstInstructionString = "PICK A TREE TO BE CHOPPED";
		[SerializeField] private string _secondInstructionString = "PRESS AGAIN TO CONFIRM";

		[SerializeField] private float _secondsBeforeTreeAnim = 0.15f;
		[SerializeField] private float _secondsBeforeMultiplierAnim = 3.5f;
		[SerializeField] private float _secondsBeforeWinTextAnim = 2.0f;

		private string _squirrelStopAnim = "Stop";
		private string _lumberpeterAndTreeAnim = "ChopTree";
		private bool _treeIdle = false;
		private float _timer;
		private float _timerDelay = 2.0f;
		/// <summary>
		/// Index of the confirmed tree, used both to build the chop trigger name and to find the
		/// winning tree in the reveal loop.
		/// </summary>
		private byte _treeID;
		private string _youWinString = "YOU WIN ";
		/// <summary>
		/// Set only by the demo path, so the response handler ends the minigame only for fabricated
		/// results.
		/// </summary>
		private bool _endGame = false;
		private static LUPO_Minigame1Controller _instance = null;

		#endregion Variables

		[SerializeField] protected AudioClip _petersChainsawSound;

		#region Methods
		#region Unity_Methods

		private void Awake()
		{
			_instance = this;

			// Removing before adding means this object never holds two subscriptions to the static
			// event.
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			IG_MiniGameRequestHandler.MiniGameRequestResponded += HandleMiniGameRequestResponded;

			//Grab Server Communication Reference
			if (_serverCommunication == null)
			{
				_serverCommunication = GetComponent<LUPO_Minigame1ServerCommunication>();
			}
		}

		public static void ResumeMiniGame1()
		{
			_instance.ResumeTheMiniGame1();
		}

		private void ResumeTheMiniGame1()
		{
			// Reloads the bonus level's multipliers and free spins so the demo generator and the
			// reveal read current values.
			_serverCommunication.UpdateAllFields();

			_betText.text = IG_CreditManager.FormatCurrency(IG_BetManager.CurrentBet, false);

			_instructionText.EnableDisableTextGameObject(_firstInstructionString, true);
			_winText.EnableDisableTextGameObject(String.Empty, false);
			_leafParticles.SetActive(false);

			_treeIdle = false;
			// Restarting the countdown means the idle tree animation starts _timerDelay seconds (2
			// by default) after resume if nobody touches the screen.
			_timer = _timerDelay;

			// Turns Update back on; TreeIsPicked turns it off again.
			enabled = true;
		}

		public static void TreePressed(bool resetText)
		{
			_instance.TreeIsPressed(resetText);
		}

		private void TreeIsPressed(bool resetText)
		{
			if (resetText)
			{
				_instructionText.SetText(_firstInstructionString);
			}
			else
			{
				_instructionText.SetText(_secondInstructionString);
			}
		}

		public static void TreePicked(byte TreeID)
		{
			_instance.TreeIsPicked(TreeID);
		}

		private void TreeIsPicked(byte TreeID)
		{
			_treeID = TreeID;
			_instructionText.EnableDisableTextGameObject(String.Empty, false);
			// Disabling stops Update, so idle animations are not triggered during the chop and
			// reveal.
			enabled = false;

			// The demo result has to exist before RequestSpin, which copies it into the client
			// data in demo mode.
			if (IG_MainGame.DemoMode)
			{
				FabricateDemoResponse();
			}
			_serverCommunication.RequestSpin(TreeID);
		}

		private void FabricateDemoResponse()
		{
			//Choose multipliers to show
			_serverCommunication.Multipliers = ChooseRandomMultipliers(_treeManager.Length - 1);

			//Choose whether yoe win a multiplier or freespins
			if (IG_Random.RandomInt(_treeManager.Length) == 0)
			{
				// Free-spins outcome, taken when IG_Random.RandomInt returns 0: no multiplier and
				// no credit win, the prize being the free-spin count for the current bonus level.
				_serverCommunication.CurrentMultiplierPick = 0;
				_serverCommunication.CurrentFreeSpinsPick = (sbyte)_serverCommunication.FreeSpins;
				_serverCommunication.AmountWon = 0;
			}
			else
			{
				//Choose winning multiplier
				int NumberOfWinningMultiplier = IG_Random.RandomInt(_treeManager.Length - 1);
				// The winning multiplier is drawn from the ones shown, so the reveal can skip it
				// when filling the losing trees.
				_serverCommunication.CurrentMultiplierPick = _serverCommunication.Multipliers[NumberOfWinningMultiplier];
				_serverCommunication.CurrentFreeSpinsPick = 0;
				// Credit win is bet times multiplier, e.g. a bet of 100 with a multiplier of 5
				// gives 500.
				_serverCommunication.AmountWon = IG_BetManager.CurrentBet * _serverCommunication.CurrentMultiplierPick;
			}

			_endGame = true;
		}

		private int[] ChooseRandomMultipliers(int numberOfMultipliers)
		{
			//Get possible number of multipliers (This masks the maximum number of trees)
			int NumberOfAvailableMultipliers = _serverCommunication.AllMultipliers.Length;
			// The caller asks for one fewer than the tree count; when more are requested than
			// AllMultipliers holds, only the error is logged and the array comes back with its
			// default zeros.
			int[] MultipliersToShow = new int[numberOfMultipliers];

			//Check if the number of mulitpliers we want is higher than the number possible
			if (numberOfMultipliers > NumberOfAvailableMultipliers)
			{
				Debug.LogError("LP_Minigame1Controller -> ChooseRandomMultipliers -> Can't choose more multipliers than available");
			}
			else
			{
				//Retrive possible multipliers
				int[] AllMultipliers = _serverCommunication.AllMultipliers;

				int Index = 0;
				int AvailableMultiplierItem = 0;

				for (Index = 0; Index < numberOfMultipliers; Index++)
				{
					//Choose a random multiplier
					AvailableMultiplierItem = IG_Random.RandomInt(NumberOfAvailableMultipliers);

					//If is the first time we insert a value there is no need to check for duplicates
					if (MultipliersToShow[0] == 0)
					{
						MultipliersToShow[Index] = AllMultipliers[AvailableMultiplierItem];
					}
					else
					{
						// Redraws until the value is not yet in the array, so the shown
						// multipliers are distinct; AllMultipliers must hold at least as many
						// distinct values as requested.
						while (ArrayContainsElement(MultipliersToShow, AllMultipliers[AvailableMultiplierItem]))
						{
							//Choose a random multiplier
							AvailableMultiplierItem = IG_Random.RandomInt(NumberOfAvailableMultipliers);
						}
						MultipliersToShow[Index] = AllMultipliers[AvailableMultiplierItem];
					}
				}
			}
			return MultipliersToShow;
		}

		private bool ArrayContainsElement(int[] multipliers, int element)
		{
			bool ElementFound = false;

			for (int ElementIndex = 0; !ElementFound && ElementIndex < multipliers.Length; ElementIndex++)
			{
				if (multipliers[ElementIndex] == element)
				{
					ElementFound = true;
				}
			}
			return ElementFound;
		}

		private void HandleMiniGameRequestResponded(object sender, IG_Event_MiniGameRequestRespondedEventArgs e)
		{
			//Check that the event was sent from this minigame
			if (e.CurrentMiniGameNumber == 1 && e.SpinResponded)
			{
				// Only the pick result is reread; the Multipliers list stays as loaded on resume
				// or fabricated for the demo.
				_serverCommunication.UpdateFields();

				IG_MainGame.RemoteStartCoroutine(StartAnimations());

				// The feature total is reported at once, while the animations carry on in the
				// coroutine.
				IGB_GameStageHandler.UpdateAmountWonOnFeature(_serverCommunication.AmountWon, _serverCommunication.CurrentFreeSpinsPick);

				// _endGame is cleared so a later real response does not end the minigame a second
				// time.
				if (IG_MainGame.DemoMode && _endGame)
				{
					IG_MiniGameClient.EndMiniGame();
					_endGame = false;
				}
			}
		}

		private IEnumerator StartAnimations()
		{
			// After the squirrel stops, _lumberpeterAnimator gets "ChopTree" plus the tree number
			// counted from 1, e.g. tree 0 gives "ChopTree1".
			_squirrel.SetTrigger(_squirrelStopAnim);

			//Determine animation trigger name
			string animTrigger = _lumberpeterAndTreeAnim + (_treeID + 1);

			//Trigger animation
			_lumberpeterAnimator.SetTrigger(animTrigger);
			IGB_SoundManager.PlaySFX(_petersChainsawSound);

			yield return new WaitForSeconds(_secondsBeforeTreeAnim);

			// The picked tree starts falling _secondsBeforeTreeAnim after the chop trigger.
			_treeManager[_treeID].StartChopAnim();

			yield return new WaitForSeconds(_secondsBeforeMultiplierAnim);

			// NumberOfMultipliersPresented walks through Multipliers, skipping the entry equal to
			// the won multiplier so it is not shown twice. With four trees, Multipliers {2,5,10},
			// a won X5 on tree 1 and no free spins: tree 0 takes the free-spins value, tree 1
			// shows X5, tree 2 shows X2 and tree 3 skips 5 to show X10.
			int NumberOfMultipliersPresented = 0;
			bool FreeSpinsUsed = false;

			for (int TreeIndex = 0; TreeIndex < _treeManager.Length; TreeIndex++)
			{
				if (TreeIndex == _treeID)
				{
					_treeManager[TreeIndex].ShowWonMultiplier(true, _serverCommunication.CurrentMultiplierPick, _serverCommunication.CurrentFreeSpinsPick);

					// The skip check runs here too, in case the won value sits at the current
					// position.
					if (NumberOfMultipliersPresented < _serverCommunication.Multipliers.Length-1)
					{
						if (_serverCommunication.CurrentMultiplierPick == _serverCommunication.Multipliers[NumberOfMultipliersPresented])
						{
							NumberOfMultipliersPresented++;
						}
					}

				}
				else
				{
					// When a multiplier was won, the first losing tree shows the free-spins prize;
					// when free spins were won, every losing tree shows a multiplier.
					if ((_serverCommunication.CurrentFreeSpinsPick == 0) && (!FreeSpinsUsed))
					{
						_treeManager[TreeIndex].ShowWonMultiplier(false, 0, _serverCommunication.FreeSpins);
						FreeSpinsUsed = true;
					}
					else
					{
						if (NumberOfMultipliersPresented < _serverCommunication.Multipliers.Length-1)
						{
							if (_serverCommunication.CurrentMultiplierPick == _serverCommunication.Multipliers[NumberOfMultipliersPresented])
							{
								NumberOfMultipliersPresented++;
							}
						}
						
						_treeManager[TreeIndex].ShowWonMultiplier(false, _serverCommunication.Multipliers[NumberOfMultipliersPresented], 0);

						NumberOfMultipliersPresented++;
					}
				}
			}

			yield return new WaitForSeconds(_secondsBeforeWinTextAnim);

			string WinText = string.Empty;

			// A credit win shows the formatted amount; otherwise the free-spin count is shown with
			// its extra label object switched on.
			if (_serverCommunication.AmountWon > 0)
			{
				WinText = _youWinString + IG_CreditManager.FormatCurrency(_serverCommunication.AmountWon, false);
				_freeSpinWinText.SetActive(false);
			}
			else
			{
				WinText = _youWinString + _serverCommunication.CurrentFreeSpinsPick.ToString();
				_freeSpinWinText.SetActive(true);
			}
			_winText.EnableDisableTextGameObject(WinText, true);

			// The return to the main game waits until the win has been shown.
			yield return new WaitForSeconds(_secondsBeforeWinTextAnim);
			LUPO_GameStageHandler.EndMinigame2();
		}

		private void StartIdleTreeAnim()
		{
			for (int TreeIndex = 0; TreeIndex < _treeManager.Length; TreeIndex++)
			{
				_treeManager[TreeIndex].StartIdleAnim();
			}
		}

		private void StopIdleTreeAnim()
		{
			for (int TreeIndex = 0; TreeIndex < _treeManager.Length; TreeIndex++)
			{
				_treeManager[TreeIndex].StopsIdleAnim();
			}
		}
		#endregion Unity_Methods

		#region Extra_Stuff

		// Update is called once per frame
		protected void Update()
		{
			// Any touch or click restarts the countdown and stops idle animations that are
			// running.
			if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
			{
				_timer = _timerDelay;
				if (_treeIdle)
				{
					StopIdleTreeAnim();
					_treeIdle = false;
				}
			}
			else
			{
				// The timer counts down only while the trees are not idle; once idle starts it
				// stays at or below 0 until the next input resets it.
				if (_timer > 0)
				{
					if (!_treeIdle)
					{
						_timer -= Time.deltaTime;
						if (_timer <= 0)
						{
							_treeIdle = true;
							StartIdleTreeAnim();
						}
					}
				}
			}
		}

		void OnDestroy()
		{
			// After this the static wrappers have no instance to forward to.
			IG_MiniGameRequestHandler.MiniGameRequestResponded -= HandleMiniGameRequestResponded;
			_instance = null;
		}
		#endregion Extra_Stuff
		#endregion Methods
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// Shared links to scene objects. CAAH_GlobalReferences finds this with FindObjectOfType, so
	/// one must be active in the scene. Each public getter returns its serialized field as is, so a
	/// slot left empty in the inspector gives callers null and there is no fallback.
	/// </summary>
	public class CAAH_SceneReferences : MonoBehaviour
	{
		/// <summary>
		/// [TextArea] shows this as a multi-line box in the inspector. It holds a note for whoever
		/// fills the slots.
		/// </summary>
		[TextArea]
		[Header("Game Object References")]
		public string						warningText = " ";																			/// <summary>Comment to explain what should be where.</summary>

		// Animators
		[SerializeField]
		private Animator					_mainScreenAnimator;																		/// <summary>Main screen animator is used on the main interactive screen.</summary>

		/// <summary>
		/// Like every slot here, this is assigned only in the inspector and is never looked up at
		/// runtime.
		/// </summary>
		[SerializeField]
		private Animator					_mainCameraAnimator;																		/// <summary>MAin Camera animator, is used to shake the screen (ground).</summary>

		public Animator						mainScreenAnimator			{	get { return _mainScreenAnimator;	}	}						/// <summary>Public version of _mainScreenAnimator.</summary>

		public Animator						mainCameraAnimator			{	get { return _mainCameraAnimator;	}	}						/// <summary>Public version of _mainCameraAnimator.</summary>

		/// <summary>
		/// CAAH_FreeSpinManager drives this and _backgroundAnimator with the "EnterFreeSpin" and
		/// "LeaveFreeSpin" triggers, so both controllers need those trigger parameters.
		/// </summary>
		[SerializeField]
		private Animator					_freeSpinAnimator;																			/// <summary>Animation used to play the FreeSpins effect from behind the reels.</summary>

		[SerializeField]
		private Animator					_backgroundAnimator;																		/// <summary>Animation used to play the FreeSpins effect from behind the reels.</summary>

		/// <summary>
		/// CAAH_FreeSpinManager copies this in its Awake, so a later change to the field does not
		/// reach that copy.
		/// </summary>
		public Animator						freeSpinAnimator			{	get { return _freeSpinAnimator;	}	}						/// <summary>Animation public version that is used to play the FreeSpins effect from behind the reels.</summary>

		/// <summary>
		/// Same caching as freeSpinAnimator; both are read in the same Awake.
		/// </summary>
		public Animator						backgroundAnimator			{	get { return _backgroundAnimator;	}	}						/// <summary>Animation public version that is used to play the FreeSpins effect from behind the reels.</summary>

		/// <summary>
		/// Each win tier has its own slot, and no tier falls back to another when one is empty.
		/// </summary>
		[SerializeField]
		private Animator					_anyWins;																					/// <summary>Animation played on any wins behind lines.</summary>

		[SerializeField]
		private Animator					_smallWins;																					/// <summary>Animation played on small wins behind lines.</summary>

		[SerializeField]
		private Animator					_mediumWins;																				/// <summary>Animation played on mediun wins behind lines.</summary>

		[SerializeField]
		private Animator					_largeWins;																					/// <summary>Animation played on large wins behind lines.</summary>

		[SerializeField]
		private Animator					_jackpotWins;																				/// <summary>Animation played on jackpot wins behind lines.</summary>

		public Animator						anyWins						{	get { return _anyWins;	}	}								/// <summary>Animation public version that is played on any wins behind lines.</summary>

		public Animator						smallWins					{	get { return _smallWins;	}	}							/// <summary>Animation public version that is played on small wins behind lines.</summary>

		public Animator						mediumWins					{	get { return _mediumWins;	}	}							/// <summary>Animation public version that is played on mediun wins behind lines.</summary>

		public Animator						largeWins					{	get { return _largeWins;	}	}							/// <summary>Animation public version that is played on large wins behind lines.</summary>

		public Animator						jackpotWins					{	get { return _jackpotWins;	}	}							/// <summary>Animation public version that is played on jackpot wins behind lines.</summary>

		[SerializeField]
		private Animator					_idleGhostAnimator;																			/// <summary>Animation for the idle ghost on the right.</summary>

		/// <summary>
		/// The getter name differs from the field name (_idleGhostAnimator); search both when
		/// renaming.
		/// </summary>
		public Animator						idleGhost					{	get { return _idleGhostAnimator;	}	}						/// <summary>Animation public version that is played for the idle ghost on the right.</summary>

		[SerializeField]
		private Animator					_octopusAnimator;																			/// <summary>Animation for barrel roll (wind effect).</summary>

		public Animator						octopusAnimator				{	get { return _octopusAnimator;	}	}						/// <summary>Animation public version that is played for barrel roll (wind effect).</summary>

		[SerializeField]
		private Animator					_fishHookAnimator;																			/// <summary>Animation used for the top fish hooks minigame 2.</summary>

		public Animator						fishHookAnimator			{	get { return _fishHookAnimator;	}	}						/// <summary>Animation public version that is played for the top fish hooks minigame 2.</summary>

		[SerializeField]
		private Animator					_collectAnimator;																			/// <summary>Animation used for the top text in the bottom CollectPanel for device music and sfx states.</summary>

		public Animator						collectAnimator				{	get { return _collectAnimator;	}	}						/// <summary>Public version of _collectAnimator.</summary>

		[SerializeField]
		private Animator					_multiplierAnimator;																		/// <summary>Animation used to play all multiplier parts in minigame 2.</summary>

		public Animator						multiplierAnimator			{	get { return _multiplierAnimator;	}	}						/// <summary>Public version of _multiplierAnimator.</summary>

		[SerializeField]
		private Animator					_poleMultiplierAnimator;																	/// <summary>Animation is triggered when we run over the pole multiplier.</summary>

		public Animator						poleMultiplierAnimator		{	get { return _poleMultiplierAnimator;	}	}						/// <summary>Public version of _poleMultiplierAnimator.</summary>



		// Script References
		[Header("Script References")]
		[SerializeField]
		private CAAH_StayButton				_stayButton;																				/// <summary>Control of the ful mini game.</summary>

		/// <summary>
		/// Script references are fixed in the inspector; the component must sit on a scene object
		/// that this script can reference.
		/// </summary>
		public CAAH_StayButton				stayButton					{	get { return _stayButton;	}	}								/// <summary>Public version of _stayButton.</summary>

		[SerializeField]
		private CAAH_LeaveButton			_leaveButton;																				/// <summary>Control of the ful mini game.</summary>

		public CAAH_LeaveButton				leaveButton					{	get { return _leaveButton;	}	}								/// <summary>Public version of _leaveButton.</summary>

		[SerializeField]
		private CAAH_CashCatchGlow			_glow;																						/// <summary>Control of the ful mini game.</summary>

		public CAAH_CashCatchGlow			glow						{	get { return _glow;	}	}										/// <summary>Public version of _glow.</summary>

		[SerializeField]
		private CAAH_CashCatchPoleMultipliers _poleMultipliers;																			/// <summary>Control of the ful mini game.</summary>

		public CAAH_CashCatchPoleMultipliers poleMultipliers		{	get { return _poleMultipliers;	}	}						/// <summary>Public version of _poleMultipliers.</summary>

		[SerializeField]
		private CAAH_TextAnimator			_textAnimator;																				/// <summary>Control of the Xcascade popup UI text.</summary>

		public CAAH_TextAnimator			textAnimator				{	get { return _textAnimator;	}	}							/// <summary>Public version of _textAnimator.</summary>



		// Particle Systems
		[Header("Particle System References")]
		[SerializeField]
		private ParticleSystem				_exitPanelParticleSystem;																	/// <summary>Control of particles coming from the exit panel area of screen.</summary>

		/// <summary>
		/// Returns the particle system itself, so callers play and stop it directly.
		/// </summary>
		public ParticleSystem				exitPanelParticleSystem		{	get { return _exitPanelParticleSystem;	}	}				/// <summary>Public version of _exitPanelParticleSystem.</summary>



		// Camera References
		[Header("Camera References")]
		[SerializeField]
		private Camera						_bigWinsCamera;																				/// <summary>Camera that is used for the BigWins camera switch.</summary>

		/// <summary>
		/// Only the camera reference is held here; enabling or switching cameras is left to
		/// callers.
		/// </summary>
		public Camera						bigWinsCamera				{	get { return _bigWinsCamera;	}	}							/// <summary>Public variable of _bigWinsCamera.</summary>

		[SerializeField]
		private Camera						_minigame1InstructionsCamera;																/// <summary>Camera which is used when the main game was won and minigame 1 instructions are on.</summary>

		/// <summary>
		/// The getter is spelled miniGame1InstructionsCamera while the field is
		/// _minigame1InstructionsCamera.
		/// </summary>
		public Camera						miniGame1InstructionsCamera { get { return _minigame1InstructionsCamera;	}	}				/// <summary>Public version of _minigame1InstructionsCamera.</summary>



		// Text Mesh References
		[Header("Text Mesh References")]
		[SerializeField]
		private TextMesh					_collectTextAmount;																			/// <summary>CAAH custom text mesh which will have its text replaced to display a amount which is going to be collected</summary>

		/// <summary>
		/// Callers replace the text of these TextMesh objects to show amounts.
		/// </summary>
		public TextMesh						collectTextAmount			{	get { return _collectTextAmount;	}	}					/// <summary>Public version of _collectTextAmount.</summary>

		[Header("Text Mesh References")]
		[SerializeField]
		private TextMesh					_throwAwayMultiplierTextAmount;																/// <summary>CAAH custom text mesh which will have its text replaced to whatever amount after running it trough the pole multiplier</summary>

		public TextMesh						throwAwayMultiplierTextAmount	{	get { return _throwAwayMultiplierTextAmount;	}	}		/// <summary>Public version of _throwAwayMultiplierTextAmount.</summary>

		[Header("Text Mesh References")]
		[SerializeField]
		private TextMesh					_finalMutliplierTextAmount;																	/// <summary>CAAH custom text mesh which will have its text replaced to final amount after applying pole multiplier</summary>

		/// <summary>
		/// The getter name is spelled finalMultiplier, while the field is _finalMutliplier.
		/// </summary>
		public TextMesh						finalMultiplierTextAmount	{	get { return _finalMutliplierTextAmount;	}	}			/// <summary>Public version of _finalMutliplierTextAmount.</summary>



		// Game object references
		[SerializeField]
		public List<GameObject>				_poleMultipliersGameObject;																	/// <summary>Pole multpilers links objects to poleMultipliersGameObject.</summary>

		/// <summary>
		/// Returns the same list instance, so a caller that adds or removes entries changes the
		/// serialized list.
		/// </summary>
		public List<GameObject>				poleMultipliersGameObject	{	get { return _poleMultipliersGameObject;	}	}				/// <summary>Public version of _poleMultipliersGameObject.</summary>

		[SerializeField]
		private GameObject					_freeSpinGhost;																				/// <summary>World space GameObject that is used during free spins.</summary>

		/// <summary>
		/// Plain world-space objects; callers switch them on and off through these getters.
		/// </summary>
		public GameObject					freeSpinGhost				{	get { return _freeSpinGhost;	}	}							/// <summary>Public variable of _freeSpinGhost.</summary>

		[SerializeField]
		private GameObject					_miniGame1;																					/// <summary>World space GameObject that is used for the minigame1.</summary>

		public GameObject					miniGame1					{	get { return _miniGame1;	}	}								/// <summary>Public variable of _miniGame1.</summary>

		[SerializeField]
		private GameObject					_mainGame;																					/// <summary>World space GameObject that is used for the main game showing up from the bottom.</summary>

		public GameObject					mainGame					{	get { return _mainGame;	}	}									/// <summary>Public variable of _mainGame.</summary>

		[SerializeField]
		private GameObject					_paytable;																					/// <summary>World space GameObject that is used for the paytable showing up from the bottom.</summary>

		public GameObject					paytable					{	get { return _paytable;	}	}									/// <summary>Public variable of _paytable.</summary>
	}
}

using UnityEngine;
using System.Collections.Generic;
namespace LordeLix.IGCommon_2_48.IG_ReelModuleSystem
{
	/// <summary>
	/// Base module, all modules are instances of this class
	/// </summary>
	[System.Serializable]
	public class IG_BaseModule : ScriptableObject
	{
		/// <summary>
		/// Hides UnityEngine.Object.name. The manager's dictionary and name lookups read this
		/// field, not the object name.
		/// </summary>
		public string name;
		
		[SerializeField]
		protected bool _enabled = true;

		/// <summary>
		/// Accessor for enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool enabled
		{
			get { return _enabled; }
			// Changed here only through Enable and Disable, which raise the hooks only on a real
			// state change.
			protected set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		public virtual void Awake()
		{
			// Unity calls Awake when the ScriptableObject is created or loaded, so a module
			// serialized as enabled gets OnModuleEnable here, not from Enable.
			if (enabled)
			{
				OnModuleEnable();
			}
		}
		
		/// <summary>
		/// Enable this instance.
		/// </summary>
		public virtual void Enable()
		{
			// Enabling an already enabled module does nothing, so this call never raises
			// OnModuleEnable a second time.
			if (!enabled)
			{
				enabled = true;
				OnModuleEnable();
			}
		}
		
		/// <summary>
		/// Disable this instance.
		/// </summary>
		public virtual void Disable()
		{
			if (enabled)
			{
				enabled = false;
				OnModuleDisable();
			}
		}
		
		/// <summary>
		/// Raises the module enable event.
		/// </summary>
		public virtual void OnModuleEnable()
		{
			
		}
		
		/// <summary>
		/// Raises the module disable event.
		/// </summary>
		public virtual void OnModuleDisable()
		{
			
		}
		
		/// <summary>
		/// Raises the module destroy event.
		/// </summary>
		public virtual void OnModuleDestroy()
		{
			
		}
	}
	
	/// <summary>
	/// Base reel module.
	/// </summary>
	[System.Serializable]
	public abstract class IG_BaseReelModule : IG_BaseModule
	{
		public Dictionary<int, IG_WinResult> moduleResults;

		/// <summary>
		/// Parses the YA ml.
		/// </summary>
		/// <param name="dataFromFile">Data from file.</param>
		/// <param name="dataFromExtraFiles">Data from extra files.</param>
		public abstract void ParseYAML(string dataFromFile, params string[] dataFromExtraFiles);

		/// <summary>
		/// Parses the YA ml.
		/// </summary>
		public virtual void ParseYAML()
		{

		}

		/// <summary>
		/// Calculates the wins.
		/// </summary>
		/// <param name="winDictionary">Win dictionary.</param>
		/// <param name="linesUsed">Lines used.</param>
		/// <param name="reelResults">Reel results.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public virtual void CalculateWins<T>(ref Dictionary<int, T> winDictionary, int linesUsed, ref int[][] reelResults)
		where T : IG_WinResult, new()
		{
			
		}
		
		/// <summary>
		/// Generates the random extra symbols.
		/// </summary>
		/// <returns>The random extra symbols.</returns>
		/// <param name="amount">Amount.</param>
		public virtual int[] GenerateRandomExtraSymbols(int amount)
		{
			// The manager calls this only on enabled modules whose HasActiveReelStructure returns
			// true.
			return null;
		}

		/// <summary>
		/// Generates the random results.
		/// </summary>
		/// <returns>The random results.</returns>
		/// <param name="winResults">Win results.</param>
		/// <param name="reels">Reels.</param>
		/// <param name="symbols">Symbols.</param>
		/// <param name="metadata">Metadata.</param>
		/// <param name="forcedSymbol">Forced symbol.</param>
		/// <param name="firstRun">If set to <c>true</c> first run.</param>
		/// <param name="forceAmount">Force amount.</param>
		public virtual int[][] GenerateRandomResults(int[][] winResults, int reels, int symbols, ref object metadata, int forcedSymbol = -1, bool firstRun = false, int forceAmount = 5)
		{
			// Returning the incoming grid, or null, leaves the manager's grid as it was.
			return winResults;
		}

		/// <summary>
		/// Raises the resume responded event.
		/// </summary>
		/// <param name="winResults">Win results.</param>
		/// <param name="linesUsed">Lines used.</param>
		/// <param name="metadata">Metadata.</param>
		public virtual void OnResumeResponded(ref int[][] winResults, int linesUsed, ref object metadata)
		{
			
		}
		
		/// <summary>
		/// Raises the reel stopping event.
		/// </summary>
		/// <param name="winResults">Win results.</param>
		/// <param name="linesUsed">Lines used.</param>
		/// <param name="metadata">Metadata.</param>
		public virtual void OnReelsStopping(ref int[][] winResults, int linesUsed, ref object metadata)
		{
			
		}

		/// <summary>
		/// Gets the active reel structure.
		/// </summary>
		/// <returns>The active reel structure.</returns>
		public virtual Dictionary<int, List<int>> GetActiveReelStructure()
		{
			// Null means this module has no structure, and the manager then asks the next enabled
			// module.
			return null;
		}

		/// <summary>
		/// Determines whether this instance has active reel structure.
		/// </summary>
		/// <returns><c>true</c> if this instance has active reel structure; otherwise, <c>false</c>.</returns>
		public virtual bool HasActiveReelStructure()
		{
			// False keeps this module out of GenerateRandomExtraSymbols.
			return false;
		}

		/// <summary>
		/// Gets the paylines.
		/// </summary>
		/// <returns>The paylines.</returns>
		/// <param name="currentPaylines">Current paylines.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public virtual Dictionary<T, int> GetPaylines<T>(ref Dictionary<T, int> currentPaylines) where T : IG_PaylineEntry
		{
			// The returned dictionary becomes the input of the next enabled module, so an override
			// that starts a fresh one drops earlier entries.
			return currentPaylines;
		}
		
		/// <summary>
		/// Gets the value of the payline.
		/// </summary>
		/// <returns>The payline value.</returns>
		/// <param name="payline">Payline.</param>
		/// <param name="currentValue">Current value.</param>
		public virtual int GetPaylineValue(int[] payline, int currentValue)
		{
			// The manager passes this value from module to module, starting at 0.
			return currentValue;
		}
		
		/// <summary>
		/// Gets the free spin amount table.
		/// </summary>
		/// <returns>The free spin amount table.</returns>
		/// <param name="currentTable">Current table.</param>
		public virtual int[] GetFreeSpinAmountTable(ref int[] currentTable)
		{
			// Returns the incoming table, which may be null, so a module without free spins leaves
			// the previous result in place.
			return currentTable;
		}
		
		/// <summary>
		/// Gets the free spin pay table.
		/// </summary>
		/// <returns>The free spin pay table.</returns>
		/// <param name="currentTable">Current table.</param>
		public virtual int[] GetFreeSpinPayTable(ref int[] currentTable)
		{
			return currentTable;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
namespace LordeLix.IGCommon_2_48.IG_ReelModuleSystem
{
	
	/// <summary>
	/// IGB module manager. Core script for the module system, holding and handling all modules attatched.
	/// </summary>
	public class IGB_ModuleManager : MonoBehaviour
	{
		/// <summary>
		/// Accessor for the modules.
		/// </summary>
		/// <value>The modules.</value>
		public IG_BaseReelModule[] modules{
			get{ return _modules; }
			// Assigning a new array rebuilds moduleDictionary at once, so every entry must be
			// non-null and have a distinct name or Init throws.
			set{ _modules = value; Init(); }
		}

		/// <summary>
		/// Keyed by each module's name field and rebuilt only by Init, so writing into _modules
		/// elements directly leaves it stale.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, IG_BaseReelModule> moduleDictionary;
		
		[Header(" -- CONFIG -- ")]
		[SerializeField, Tooltip("Module definitions")]
		protected IG_BaseReelModule[] _modules;

		/// <summary>
		/// Singleton implementation.
		/// </summary>
		protected static IGB_ModuleManager _instance;
		/// <summary>
		/// Singleton accessor.
		/// </summary>
		/// <value>The instance.</value>
		public static IGB_ModuleManager instance{
			get{ 
				// Resolved on first access and again after OnDestroy clears it. An existing scene
				// manager is reused, otherwise a default one is created.
				if(_instance == null){
					_instance = GameObject.FindObjectOfType<IGB_ModuleManager>();
					if(_instance == null){
						_instance = IG_ModuleSystemCreator.CreateDefaultModuleSystem<IGB_ModuleManager>();
					} else if(_instance._modules.Length > 0 &&  _instance._modules[0] == null){
						// A scene manager whose first module slot is empty is replaced by the
						// default setup; only slot 0 is checked. Destroy is deferred to frame end,
						// and the old manager's OnDestroy then sets _instance to null, so the next
						// access looks the replacement up again.
						Destroy(_instance.gameObject); //object is  LEAKED if refs aren't cleared!!
		                _instance = IG_ModuleSystemCreator.CreateDefaultModuleSystem<IGB_ModuleManager>();
		            }

		            // Runs on every path. The default creator has already built the dictionary
		            // through the setter, and rebuilding it gives the same contents.
		            _instance.Init();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Init this instance.
		/// </summary>
		protected virtual void Init(){
			moduleDictionary = new Dictionary<string, IG_BaseReelModule>();
			for(int index = 0; index < _modules.Length; index++){
				// Dictionary.Add throws ArgumentException on a repeated name, and a null slot
				// throws NullReferenceException.
				moduleDictionary.Add(_modules[index].name, _modules[index]);
			}
		}

		/// <summary>
		/// Enables all modules.
		/// </summary>
		public virtual void EnableAllModules()
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				_modules[i].Enable();
			}
		}

		/// <summary>
		/// Disables all modules.
		/// </summary>
		public virtual void DisableAllModules()
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				_modules[i].Disable();
			}
		}

		/// <summary>
		/// Parses the YAML.
		/// </summary>
		/// <param name="dataFromFile">Data from file.</param>
		/// <param name="dataFromExtraFiles">Data from extra files.</param>
		public virtual void ParseYAML(string dataFromFile, params string[] dataFromExtraFiles)
		{
			// Every module parses, enabled or not, so a module switched on later already has its
			// config. Each module runs both overloads before the next one starts.
			for (int i = 0; i < _modules.Length; i++)
			{
				_modules[i].ParseYAML(dataFromFile, dataFromExtraFiles);
				_modules[i].ParseYAML();
			}
		}

		/// <summary>
		/// Raises the resume responded event.
		/// </summary>
		/// <returns>The resume responded.</returns>
		/// <param name="winResults">Win results.</param>
		/// <param name="linesUsed">Lines used.</param>
		/// <param name="metadata">Metadata.</param>
		public virtual int[][] OnResumeResponded(int[][] winResults, int linesUsed, object metadata = null)
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled)
				{
					// A module may replace winResults; later modules see the replacement, and the
					// last one is returned. Metadata is shared between modules only within this
					// call.
					_modules[i].OnResumeResponded(ref winResults, linesUsed, ref metadata);
				}
			}
			return winResults;
		}
		
		/// <summary>
		/// Generates the random extra symbols.
		/// </summary>
		/// <returns>The random extra symbols.</returns>
		/// <param name="amount">Amount.</param>
		public virtual int[] GenerateRandomExtraSymbols(int amount)
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled && _modules[i].HasActiveReelStructure())
				{
					// Only the first enabled module that reports an active reel structure
					// generates symbols; null when there is none.
					return _modules[i].GenerateRandomExtraSymbols(amount);
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gets the active reel structure.
		/// </summary>
		/// <returns>The active reel structure.</returns>
		public virtual Dictionary<int, List<int>> GetActiveReelStructure()
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled)
				{
					Dictionary<int, List<int>> structure = _modules[i].GetActiveReelStructure();
					if (structure != null)
						return structure;
				}
			}
			return null;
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
			for (int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled)
				{
					// Every enabled module adds to the same dictionary, in array order.
					_modules[i].CalculateWins(ref winDictionary, linesUsed, ref reelResults);
				}
			}
		}
		
		/// <summary>
		/// Raises the reel stopping event.
		/// </summary>
		/// <param name="winResults">Win results.</param>
		/// <param name="linesUsed">Lines used.</param>
		/// <param name="metadata">Metadata.</param>
		public virtual void OnReelsStopping(int[][] winResults, int linesUsed, object metadata = null)
		{
			for (int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled)
				{
					// Array replacements made here reach only later modules. The caller keeps its
					// own reference, while changes to elements do reach it.
					_modules[i].OnReelsStopping(ref winResults, linesUsed, ref metadata);
				}
			}
		}
		
		/// <summary>
		/// Generates the random results.
		/// </summary>
		/// <returns>The random results.</returns>
		/// <param name="reels">Reels.</param>
		/// <param name="symbols">Symbols.</param>
		/// <param name="forcedSymbol">Forced symbol.</param>
		/// <param name="firstRun">If set to <c>true</c> first run.</param>
		/// <param name="forceAmount">Force amount.</param>
		public virtual int[][] GenerateRandomResults(int reels, int symbols, int forcedSymbol = -1, bool firstRun = false, int forceAmount = 5)
		{
			// Seed grid of reels by symbols, all set to 1, e.g. 5 reels and 3 symbols give five
			// arrays {1,1,1}. It is returned as is when no module is enabled.
			int[][] newResults = new int[reels][];
			
			for(int i = 0; i < reels; i++)
			{
				newResults[i] = new int[symbols];
				for(int j = 0; j < symbols; j++)
				{
					newResults[i][j] = 1;
				}
			}
			
			//IMPORTANT!!!
			//-- We can only resolve ONE active reel structure per module at a time, ie, only one module should be active
			//-- while we're resolving the remaining modules. There are exceptions to this rule but these exceptions
			//-- require quite a bit of custom implementation to support. In other words, don't mix standard reels with
			//-- 3d reels during any single round. We can resume between but not resolve win-lines at the same time...
			object metadata = null;
			for(int i = 0; i < _modules.Length; i++)
			{
				if (_modules[i].enabled)
				{
					int[][] results = _modules[i].GenerateRandomResults(newResults, reels, symbols, ref metadata, forcedSymbol, firstRun, forceAmount);
					// A null result keeps the previous grid, so a module can pass on a round.
					if(results != null)
						newResults = results;
				}
			}
			return newResults;
		}
		
		/// <summary>
		/// Gets the paylines.
		/// </summary>
		/// <returns>The paylines.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public Dictionary<T, int> GetPaylines<T>() where T : IG_PaylineEntry
		{
			// Each enabled module receives the previous result and returns the one to pass on.
			// With none enabled the empty dictionary is returned.
			Dictionary<T, int> paylines = new Dictionary<T, int>();
			
			for(int i = 0; i < modules.Length; i++)
			{
				if (modules[i].enabled)
				{
					paylines = modules[i].GetPaylines(ref paylines);
				}
			}
			
			return paylines;
		}
		
		/// <summary>
		/// Gets the value of the payline.
		/// </summary>
		/// <returns>The payline value.</returns>
		/// <param name="payline">Payline.</param>
		public int GetPaylineValue(int[] payline)
		{
			// Starts at 0 and is passed through each enabled module in turn, so 0 comes back when
			// none is enabled.
			int value = 0;
			
			for(int i = 0; i < modules.Length; i++)
			{
				if (modules[i].enabled)
				{
					value = modules[i].GetPaylineValue(payline, value);
				}
			}
			return value;
		}
		
		/// <summary>
		/// Gets the free spin amount table.
		/// </summary>
		/// <returns>The free spin amount table.</returns>
		public int[] GetFreeSpinAmountTable()
		{
			// Stays null unless an enabled module supplies a table; the last enabled module's
			// return is kept.
			int[] table = null;
			
			for(int i = 0; i < modules.Length; i++)
			{
				if (modules[i].enabled)
				{
					table = modules[i].GetFreeSpinAmountTable(ref table);
				}
			}
			return table;
		}
		
		/// <summary>
		/// Gets the free spin pay table.
		/// </summary>
		/// <returns>The free spin pay table.</returns>
		public int[] GetFreeSpinPayTable()
		{
			int[] table = null;
			
			for(int i = 0; i < modules.Length; i++)
			{
				if (modules[i].enabled)
				{
					table = modules[i].GetFreeSpinPayTable(ref table);
				}
			}
			return table;
		}
		
		/// <summary>
		/// Gets the active modules.
		/// </summary>
		/// <returns>The active modules.</returns>
		public List<IG_BaseReelModule> GetActiveModules()
		{
			return new List<IG_BaseReelModule>(modules.Where(module => module.enabled == true));
		}
		
		/// <summary>
		/// Gets the module.
		/// </summary>
		/// <returns>The module.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public virtual T GetModule<T>() where T : IG_BaseReelModule
		{
			for(int i = 0; i < _modules.Length; i++)
			{
				// Uses UnityEngine.Object's bool conversion, which is true only for a live,
				// non-null T, subclasses included. The first match in array order is returned,
				// enabled or not.
				if(_modules[i] as T)
				{
					return _modules[i] as T;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Determines whether the module is active or not.
		/// </summary>
		/// <returns><c>true</c> if this is a active module  is active; otherwise, <c>false</c>.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public virtual bool IsModuleActive<T>() where T : IG_BaseReelModule
		{
			for(int i = 0; i < _modules.Length; i++)
			{
				if(_modules[i] as T && _modules[i].enabled)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether the module is active or not.
		/// </summary>
		/// <returns><c>true</c> if this is a active module  is active; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		public virtual bool IsModuleActive(string name)
		{
			for(int i = 0; i < _modules.Length; i++)
			{
				// Compares the module's own name field with ordinal, case-sensitive string
				// equality.
				if(_modules[i].name == name && _modules[i].enabled)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Determines whether the module is active or not.
		/// </summary>
		/// <returns><c>true</c> if this is a active module  is active; otherwise, <c>false</c>.</returns>
		/// <param name="module">Module.</param>
		public virtual bool IsModuleActive(IG_BaseReelModule module)
		{
			for(int i = 0; i < _modules.Length; i++)
			{
				if(_modules[i] == module && _modules[i].enabled)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected virtual void OnDestroy()
		{
			//Prevent the module system from maintaining refs to the game engines modules if the MonoBehaviour destroys...
			for(int i = 0; i < _modules.Length; i++)
			{
				if(_modules[i] != null)
				{
					_modules[i].OnModuleDestroy();
					_modules[i] = null;
				}
			}
			// Clearing the static makes the next instance access search the scene again instead of
			// returning a destroyed manager.
			_instance = null;
		}
	}
}

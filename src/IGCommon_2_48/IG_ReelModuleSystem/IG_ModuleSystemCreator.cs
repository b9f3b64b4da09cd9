using UnityEngine;
using LordeLix.IGCommon_2_48.IG_ReelModuleSystem.Implemented.Standard;

namespace LordeLix.IGCommon_2_48.IG_ReelModuleSystem
{
	/// <summary>
	/// This class is used to easily spawn default module system in our project instead of having to manually create the required setup
	/// which is cumbersome. Can be useful primarily for testing purposes, but you can always remove references to it, and delete it
	/// off both the module system and your project...!
	/// </summary>
	public class IG_ModuleSystemCreator
	{
		protected class IG_ModuleSystemDefaults
		{
			/// <summary>
			/// Key used in moduleDictionary and by IsModuleActive(string) for the default module.
			/// </summary>
			public string ModuleName = "Standard Reels";
			public string ModuleManagerName = "ModuleManager";
		}
		
		protected class IG_ModuleSystemFabricator
		{
			protected const string MSG_FAILURE = "Module System Import: FAILED";
			
			public virtual T CreateSceneObjects<T> (IG_ModuleSystemDefaults defaults) where T : IGB_ModuleManager
			{
				T moduleManager = null;

	            GameObject moduleManagerGo = new GameObject(defaults.ModuleManagerName);
	            // The new manager is parented under IG_MainGame when one is found, otherwise it
	            // stays at the scene root.
	            IG_MainGame mainGame = GameObject.FindObjectOfType<IG_MainGame>();
	            Transform parent = mainGame != null ? mainGame.transform : null;
	            if (parent != null)
	            {
	                moduleManagerGo.transform.parent = parent;
	            }
	            moduleManager = moduleManagerGo.AddComponent<T>();

	            // Made at runtime with CreateInstance, so the module is not saved as an asset and
	            // lasts only for this session.
	            IG_BaseReelModule module = ScriptableObject.CreateInstance<IG_StandardReelModule>();
				module.name = defaults.ModuleName;
				// The setter runs Init, registering the module under ModuleName.
				moduleManager.modules = new IG_BaseReelModule[1]{module};
				module.Enable();

				return moduleManager;
			}
		}
		
		/// <summary>
		/// Creates the default module system.
		/// </summary>
		/// <returns>The default module system.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T CreateDefaultModuleSystem<T>() where T : IGB_ModuleManager
		{
			return new IG_ModuleSystemFabricator().CreateSceneObjects<T>(new IG_ModuleSystemDefaults());
		}
	}
}

using UnityEngine;

namespace LordeLix.RenreMex
{
	/// <summary>
	/// CAAH Global references class with all the scene references.
	/// </summary>

	public class CAAH_GlobalReferences : MonoBehaviour
	{
		public static CAAH_GlobalReferences 		instance;							/// <summary>Create a static instance of global references</summary>


		[Header("Scene References")]
		public CAAH_SceneReferences					sceneReferences;					/// <summary>Reference to the scene references script</summary>


		/// <summary>
		/// Called when the script instance is being loaded. Keeps a single instance alive.
		/// </summary>
		public void Awake()
		{
			// A second copy destroys its whole GameObject, and the first stays as instance.
			if(instance != null && instance != this)
			{
				Destroy(gameObject);
			}
			else
			{
				instance = this;
			}
		}

		public void OnEnable()
		{
			// Overwrites any inspector value on every enable; it is null if no active
			// CAAH_SceneReferences exists.
			sceneReferences = FindObjectOfType<CAAH_SceneReferences>();
		}
	}
}

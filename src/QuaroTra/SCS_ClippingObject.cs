using UnityEngine; 
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra {
/// <summary>
/// LateUpdate also runs while editing, which is why it branches on Application.isPlaying.
/// </summary>
[ExecuteInEditMode]																// Run in the editor as well
public class SCS_ClippingObject : MonoBehaviour
{

	// This script is placed on any object that should be clipped when it leaves an assigned area. The shader reads the clipping position and distance.

	[SerializeField]
	private	GameObject		_clippingAreaParent;								// The object whose position is used as the clipping position.
	/// <summary>
	/// _material is created lazily, so that outside play mode only the shared material is written.
	/// </summary>
	private	Material		_sharedMaterial;									// Shared material used in the editor, instanced material used at runtime.
	private	Material		_material;

	[SerializeField]
	private	float			_clipDistance;										// The clipping distance passed to the shader.

	[SerializeField]
	protected	bool		_updateScaleEveryFrame	= true;						// Bool to update the clip distance every frame.

	[SerializeField]
	protected	bool		_updateScaleOnParentChange	= true;					// Update the clip distance when the parent changes.
	[SerializeField]
	protected 	string 		_parentName 				= "MainGame";			// Name of the object to use when no clipping area parent is assigned.

	private void Awake() {
		// Initialize.
		_sharedMaterial			= GetComponent<Renderer>().sharedMaterial;

		// Looked up once by name in Awake. An area assigned later is not picked up through this
		// path.
		if (_clippingAreaParent==null)
			_clippingAreaParent=GameObject.Find (_parentName);
	}
	
		void LateUpdate () {
		Vector3 pos		= _clippingAreaParent.transform.position;						// The current clipping position
		
		if(Application.isPlaying){														// Runtime settings.
			// Renderer.material makes a per-renderer copy, so each object clips against its own
			// position without changing other users of the shared material.
			if(_material==null)
				_material	= GetComponent<Renderer>().material;

			_material.SetVector	("_ClipPosition", pos);

			if(_updateScaleEveryFrame)
				_material.SetFloat	("_ClipDistance", _clipDistance);
		}

		else {																			// Editor settings.
			// The shared material is written here, which changes every object that uses it.
			_sharedMaterial.SetVector("_ClipPosition", pos);
		}
	}
	
	/// <summary>
	/// Outside play mode, if no instance exists yet, this writes to the shared material.
	/// </summary>
	void OnTransformParentChanged()	{													// Scale the clip distance with the new parent's scale
		if (_material==null)
			_material	= Application.isPlaying ? GetComponent<Renderer>().material : GetComponent<Renderer>().sharedMaterial;

		if(_updateScaleOnParentChange && _material!=null)	{
			// For example, a distance of 2 under a lossy x scale of 0.5 gives 1. At runtime with
			// _updateScaleEveryFrame set, LateUpdate writes the unscaled distance again each
			// frame.
			_material.SetFloat	("_ClipDistance", _clipDistance * transform.lossyScale.x);
		}
	}
	
	/// <summary>
	/// Returns the root of the hierarchy, or this object when it has no parent.
	/// </summary>
	GameObject FindOldestParent() {

		// Walk up to the topmost parent of this object.
		GameObject index = gameObject;

		while (index.transform.parent != null) {
			index = index.transform.parent.gameObject;
		}
		return index;
	}
}
}

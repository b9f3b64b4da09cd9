/*
 * Places this object at one horizontal edge of a text mesh. One frame after being enabled, it
 * measures the text's half-width and moves that distance left or right, scaled by _boundsScale.
 */
#pragma warning disable 1591
using UnityEngine;
using System.Collections;

namespace LordeLix.ReelMonsters
{	
	public class REMO_TextEdgePositioner : MonoBehaviour 
	{
		[SerializeField]
		protected TextMesh _textMesh;
		protected Renderer _textMeshRenderer;
		[SerializeField]
		protected Direction _direction;
		[SerializeField]
		protected float _boundsScale = 0.95f;
		public enum Direction
		{
			Left = -1,
			Right = 1
		}

		protected void Awake()
		{
			_textMeshRenderer = _textMesh.GetComponent<Renderer>();
		}
		
		protected void OnEnable()
		{
			StartCoroutine( WaitAndUpdate());
		}

		protected IEnumerator WaitAndUpdate()
		{
			yield return new WaitForEndOfFrame();
			UpdatePosition();
		}

		protected void UpdatePosition()
		{
			float width = GetTextMeshWidth();
			// With extents.x 2, local scale 1, Right and 0.95, x = 1.9; Left gives -1.9.
			transform.localPosition = new Vector3( width * (int)_direction * _boundsScale, 0f, 0f);
		}

		protected float GetTextMeshWidth() 
		{
			Quaternion currentRotation = _textMesh.gameObject.transform.rotation;
			// Rotation is cleared while measuring so the bounds show unrotated text, then
			// restored.
			_textMesh.transform.rotation = new Quaternion();
				
			float width = _textMeshRenderer.bounds.extents.x / _textMesh.transform.localScale.x;
				
			_textMesh.transform.rotation = currentRotation;
			return width;
		}
	}
}
#pragma warning restore

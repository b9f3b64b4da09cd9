/*
 * Draws a two-point rope from this object to _endPoint with a LineRenderer, in the editor as well
 * as in play. It disables itself if the renderer or end point is missing. It redraws only when
 * this object's transform reports a change, so moving the end point alone does not update the
 * line.
 */
using UnityEngine;

namespace LordeLix.GulliversReels
{
	[RequireComponent(typeof(LineRenderer))]
	[ExecuteInEditMode]
	public class DrawRope : MonoBehaviour
	{
		#region Attributes
		[SerializeField]
		[Header(" -- CONFIG -- ")]
		[Tooltip("Line renderer. [REQUIRED]")]
		protected LineRenderer _lineRenderer;

		[SerializeField]
		[Tooltip("Start point. [REQUIRED]")]
		protected Transform _startPoint;

		[SerializeField]
		[Tooltip("End point. [REQUIRED]")]
		protected Transform _endPoint;

		[SerializeField]
		[Tooltip("Line width. [Default - 0.06f]")]
		protected float _lineWidth = 0.06f;
		#endregion


		#region MonoBehaviour Functions
		protected virtual void Awake()
		{
			// ensure required fields are set
			if (_lineRenderer == null || _endPoint == null)
			{
				enabled = false;
				return;
			}

			// set line width
			_lineRenderer.SetWidth(_lineWidth, _lineWidth);
		}

		protected virtual void Update()
		{
			// hasChanged is cleared after each redraw, so the line is rebuilt only after this
			// transform moves again.
			if (!transform.hasChanged)
				return;

			// draw line
			_lineRenderer.SetPosition(0, transform.position);
			_lineRenderer.SetPosition(1, _endPoint.position);

			transform.hasChanged = false;
		}

		protected virtual void OnDestroy()
		{
			// Clears the renderer's vertices so that no rope is left drawn after destruction.
			_lineRenderer.SetVertexCount(0);
		}
		#endregion
	}
}

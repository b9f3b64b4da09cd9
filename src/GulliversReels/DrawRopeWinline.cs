/*
 * Builds a smoothed win line through a list of scene objects and draws it with a LineRenderer.
 * This object's own position is added at the start, or at the end when _isOnRightSide is set. Each
 * straight segment is split into evenly spaced points, about _multiplier per unit of length. The
 * point list is then smoothed _smoothCount times with a three-point average that keeps both
 * endpoints in place. It draws once in Awake and again in Update whenever this transform has
 * changed and the renderer's object is active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.GulliversReels
{
	[ExecuteInEditMode]
	public class DrawRopeWinline : MonoBehaviour
	{
		#region Attributes
		#region Constants
		protected const int MAXIMUM_CONTROL_POINTS = 9;
		protected const int LOOP_POINTS = 3;
		#endregion


		#region Non Constants
		[Tooltip("Line Renderer. [REQUIRED]")]
		[Header(" -- CONFIG -- ")]
		[SerializeField]
		protected LineRenderer _lineRenderer;

		[SerializeField]
		[Tooltip("Which items are you drawing the line through? [REQUIRED]")]
		protected GameObject[] _linePositions;

		[SerializeField]
		[Tooltip("Do we add this object's position to the *end* of the winline?")]
		protected bool _isOnRightSide;

		[SerializeField]
		[Header("Remove surplus points")]
		protected bool _removePoints;

		[SerializeField]
		[Header("Line Point Multiplier")]
		protected int _multiplier = 7;

		[SerializeField]
		[Header("Smoothing Amount")]
		protected int _smoothCount = 2;
		#endregion
		#endregion


		#region MonoBehaviour Functions
		protected void Awake()
		{
			DrawLine(true);
		}

		protected virtual void Update()
		{
			// determine if we need to redraw winline
			if (!transform.hasChanged || !(_lineRenderer.gameObject.activeSelf))
				return;

			// redraw winline
			DrawLine();
		}
		#endregion


		#region Functions
		protected virtual void DrawLine(bool setAll = false)
		{
			// loop helpers
			int i;

			if (_lineRenderer == null)
				return;

			// check for empty points
			bool hasAllPoints = true;

			for (i = 0; i < _linePositions.Length - 1; ++i)
			{
				if (_linePositions[i] == null)
					hasAllPoints = false;
			}

			if (!hasAllPoints)
			{
				Debug.LogWarning("Points are missing from a winline! ", gameObject);
				return;
			}

			// Remove every second point of the winline, keeping the stops
			if (_linePositions.Length >= MAXIMUM_CONTROL_POINTS && _removePoints)
			{
				// Keeps the even indices, for example 9 points become 5 at indices 0, 2, 4, 6 and
				// 8. The serialized array is replaced, and the flag is cleared so the thinning
				// runs only once.
				GameObject[] ctrlPoints = new GameObject[((_linePositions.Length + 1) / 2)];

				for (int j = 0; j < ctrlPoints.Length; ++j)
					ctrlPoints[j] = _linePositions[j * 2];

				_linePositions = ctrlPoints;

				_removePoints = false;
			}

			#region Smoothed Line Renderer
			// One slot longer than the positions, so this object can take the first or the last
			// place.
			GameObject[] cp = new GameObject[_linePositions.Length + 1];

			if (_isOnRightSide)
			{
				for (i = 0; i < _linePositions.Length; ++i)
					cp[i] = _linePositions[i];

				cp[cp.Length - 1] = this.gameObject;
			}
			else
			{
				for (i = 0; i < _linePositions.Length; ++i)
					cp[i + 1] = _linePositions[i];

				cp[0] = this.gameObject;
			}

			List<Vector3> myTotalPoints = new List<Vector3>();

			for (i = 0; i < cp.Length - 1; ++i)
			{
				if (cp[i] == null)
					continue;

				int loopLength;
				{
					float mag = Vector3.Distance(cp[i].transform.position, cp[i + 1].transform.position);

					// A segment 2 units long with a multiplier of 7 gives 14 points at t = 0,
					// 1/14, up to 13/14. The segment's end point is not added, because the next
					// segment starts there.
					loopLength = Mathf.RoundToInt(mag * _multiplier);

					for (int j = 0; j < loopLength; ++j)
					{
						float setValue = (float)j / (float)loopLength;

						myTotalPoints.Add(cp[i].transform.position * (1 - setValue) + cp[i + 1].transform.position * setValue);
					}
				}
			}

			Vector3[] curPrCpList = myTotalPoints.ToArray();
			for (int j = 0; j < _smoothCount; j++)
			{
				Vector3[] tempListUp = curPrCpList;
				curPrCpList = new Vector3[tempListUp.Length];

				// Each pass pins the first and last points to the real line ends, including the
				// final end point that the segment loop never adds.
				curPrCpList[0] = cp[0].transform.position;
				curPrCpList[curPrCpList.Length - 1] = cp[cp.Length - 1].transform.position;

				for (int k = 1; k < curPrCpList.Length - 1; k++)
				{
					// Reads from the previous pass's array, so each pass averages values that are
					// not yet smoothed.
					curPrCpList[k] = (tempListUp[k] + tempListUp[k - 1] + tempListUp[k + 1]) / 3.0f;
				}
			}

			_lineRenderer.SetVertexCount(curPrCpList.Length);

			for (int k = 0; k < curPrCpList.Length; k++)
			{
				_lineRenderer.SetPosition(k, curPrCpList[k]);
			}
			#endregion
		}
		#endregion
	}
}

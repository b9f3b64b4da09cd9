/*
 * Inspector data for one stop angle, limited to 0–360 by a slider, and how far a stop may fall
 * from it.
 */
using System;
using UnityEngine;

namespace LordeLix.GulliversReels
{
	[Serializable]
	public class AnchorPoint
	{
		[Tooltip("The center point that the spinner can stop")]
		[Range(0, 360)]
		public float rotation;
		[Tooltip("This is the maximum distance it can be from the center point.")]
		public float deviance;
	}
}

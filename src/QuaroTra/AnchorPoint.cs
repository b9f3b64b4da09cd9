/*
 * Serializable pair of a stop angle, limited to 0–360 in the inspector, and its allowed deviation.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
	[System.Serializable]
	public class AnchorPoint
	{
		[Tooltip ("The center point that the spinner can stop")]
		[Range (0,360)]
		public float rotation;
		
		[Tooltip ("This is the maximum distance it can be from the center point.")]
		public float deviance;
	}
}

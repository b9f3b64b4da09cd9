/*
 * Builds the wheel from a type code and a multiplier for each section. It sizes the pool for the
 * types, takes one segment per section, parents it under that section and initialises it with its
 * index and multiplier. That index is the value the wheel stop event is later matched against.
 */
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_W_SegmentManager : MonoBehaviour {

		#region Fields

		#region Serialized Fields

		[Tooltip("Different segments on the wheel")]
		[SerializeField]
		protected GameObject[] _sections;

		[Tooltip("Populated at run time")]
		[SerializeField]
		protected JELL_W_Segment[] _segments;

		[Tooltip("Reference to the object pooling script")]
		[SerializeField]
		protected JELL_W_SegmentPool _pool;

		#endregion

		#endregion



		#region Methods

		#region Public Methods
		public void InitializeSpinner(byte[] types, int[] multis) {
			if (_sections != null) {
				// types must have exactly one entry per section, and multis is read at the same
				// indices.
				if (_sections.Length == types.Length) {
					_pool.CreatePool(types);
					_segments = new JELL_W_Segment[_sections.Length];
					for (int i = 0; i < types.Length; i++) {
						GameObject segment = _pool.GetSegment(types[i]);
						segment.SetActive(true);
						segment.transform.SetParent(_sections[i].transform);
						segment.ZeroOffLocal();
						_segments[i] = segment.GetComponent<JELL_W_Segment>();
						_segments[i].InitializeSegment(i, multis[i]);
					}
				} else
					Debug.LogError("ERROR: JELL_W_SegmentManager/InitializeSpinner Number of sections (" +
									_sections.Length + ") != types count (" + types.Length + ")");
			} else
				Debug.LogError("ERROR: JELL_W_SegmentManager/InitializeSpinner Sections is null");
		}

		#endregion

		#endregion

	}

}

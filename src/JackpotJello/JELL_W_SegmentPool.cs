/*
 * Keeps four lists of instantiated segment prefabs, one per colour, selected by the type codes 0
 * to 3 (pink, orange, green, yellow). CreatePool first returns every tile to the pool, then
 * instantiates only the shortfall, so the lists only grow from one spin to the next. GetSegment
 * hands tiles out in order through a per-colour cursor, which ResetPools sets back to zero. Awake
 * must have created the lists before CreatePool is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.JackpotJello {

	public class JELL_W_SegmentPool : MonoBehaviour {

		#region Fields

		// Pool sizes are built at run time

		#region Serialized Fields

		[SerializeField]
		[Tooltip("Prefabs of each of the segments should be referenced here")]
		protected GameObject _pinkSegment;
		[Tooltip("Prefabs of each of the segments should be referenced here")]
		[SerializeField]
		protected GameObject _orangeSegment;
		[Tooltip("Prefabs of each of the segments should be referenced here")]
		[SerializeField]
		protected GameObject _greenSegment;
		[SerializeField]
		[Tooltip("Prefabs of each of the segments should be referenced here")]
		protected GameObject _yellowSegment;

		#endregion



		#region Protected Fields

		// Lists with the instantiated segments for each color
		protected List<GameObject> _pinkPool;
		protected List<GameObject> _orangePool;
		protected List<GameObject> _greenPool;
		protected List<GameObject> _yellowPool;

		// Location gots moved up at every spin, it will be reset when ResetPools get called
		protected byte _pinkLocation;
		protected byte _orangeLocation;
		protected byte _greenLocation;
		protected byte _yellowLocation;

		/// <summary>
		/// Running count over all instantiated tiles, used to number the tile names.
		/// </summary>
		protected int _tileCounter;

		protected Vector3 _offScreenPosition = new Vector3(99f, 99f, 0f);

		#endregion

		#endregion



		#region Methods

		#region Unity Methods

		protected void Awake() {
			_pinkPool = new List<GameObject>();
			_orangePool = new List<GameObject>();
			_greenPool = new List<GameObject>();
			_yellowPool = new List<GameObject>();
		}

		#endregion



		#region Public Methods

		/// <summary>
		/// Counts how many tiles of each type the wheel needs and subtracts what already exists.
		/// For types {0,0,1,3} with three pink tiles already pooled, pink needs max(0, 2 - 3) = 0
		/// new tiles, orange needs 1 and yellow needs 1.
		/// </summary>
		public void CreatePool(byte[] _segments) {
			ResetPools();

			byte pinkCount = 0;
			byte orangeCount = 0;
			byte greenCount = 0;
			byte yellowCount = 0;

			// count segments required
			for (int i = 0; i < _segments.Length; i++) {
				// Codes outside 0 to 3 add nothing to any count.
				switch (_segments[i]) {
					case 0:
						pinkCount++;
						break;
					case 1:
						orangeCount++;
						break;
					case 2:
						greenCount++;
						break;
					case 3:
						yellowCount++;
						break;
					default:
						break;
				}
			}

			// Remove required from amount needed to build, leaving remainder to be added
			pinkCount = (byte)Mathf.Max(0, pinkCount - _pinkPool.Count);
			orangeCount = (byte)Mathf.Max(0, orangeCount - _orangePool.Count);
			greenCount = (byte)Mathf.Max(0, greenCount - _greenPool.Count);
			yellowCount = (byte)Mathf.Max(0, yellowCount - _yellowPool.Count);

			CreateSegments(pinkCount, orangeCount, greenCount,yellowCount);
		}

		public void CreateSegments(byte pinkRequired, byte orangeRequired, byte greenRequired,byte yellowRequired) {
			// Create Pink
			for (int i = 0; i < pinkRequired; i++)
				_pinkPool.Add(CreateObject(_pinkSegment));
			// Create Orange
			for (int i = 0; i < orangeRequired; i++)
				_orangePool.Add(CreateObject(_orangeSegment));
			// Create Green
			for (int i = 0; i < greenRequired; i++)
				_greenPool.Add(CreateObject(_greenSegment));
			// Create Yellow
			for (int i = 0; i < yellowRequired; i++)
				_yellowPool.Add(CreateObject(_yellowSegment));
		}

		/// <summary>
		/// Each new tile starts at the off-screen position, parented under the pool, and is named
		/// with the prefab name and a running number.
		/// </summary>
		public GameObject CreateObject(GameObject spawnItem) {
			GameObject temp = Instantiate(spawnItem, _offScreenPosition, transform.rotation);
			temp.transform.SetParent(transform);
			_tileCounter++;
			temp.name = "Tile " + spawnItem.name + " " + _tileCounter;
			return temp;
		}

		/// <summary>
		/// Returns the next unused tile of the requested colour. With the pink cursor at 0, the
		/// cursor moves to 1 and element 0 is returned.
		/// </summary>
		public GameObject GetSegment(byte type) {
			switch (type) {
				case 0:
					if (IsGettable(_pinkLocation, _pinkPool)) {
						_pinkLocation++;
						return _pinkPool[_pinkLocation - 1];
					} else {
						Debug.LogError("ERROR: JELL_W_SegmentPool/GetSegment No pink segment avalible. _pinkLocation: " + _pinkLocation + " _pinkPool:" + _pinkPool.Count);
						// When every tile of that colour has been handed out since the last reset,
						// it logs an error and returns the first tile of the list.
						return _pinkPool[0];
					}
				case 1:
					if (IsGettable(_orangeLocation, _orangePool)) {
						_orangeLocation++;
						return _orangePool[_orangeLocation - 1];
					} else {
						Debug.LogError("ERROR: JELL_W_SegmentPool/GetSegment No orange segment avalible. _orangeLocation: " + _orangeLocation + " _orangePool:" + _orangePool.Count);
						return _orangePool[0];
					}
				case 2:
					if (IsGettable(_greenLocation, _greenPool)) {
						_greenLocation++;
						return _greenPool[_greenLocation - 1];
					} else {
						Debug.LogError("ERROR: JELL_W_SegmentPool/GetSegment No green segment avalible. _greenLocation: " + _greenLocation + " _greenPool:" + _greenPool.Count);
						return _greenPool[0];
					}
				case 3:
					if (IsGettable(_yellowLocation, _yellowPool)) {
						_yellowLocation++;
						return _yellowPool[_yellowLocation - 1];
					} else {
						Debug.LogError("ERROR: JELL_W_SegmentPool/GetSegment No yellow segment avalible. _orangeLocation: " + _yellowLocation + " _yellowPool:" + _yellowPool.Count);
						return _yellowPool[0];
					}
				default:
					// Any other code returns the pool's own GameObject.
					return gameObject;
			}
		}

		/// <summary>
		/// True while the cursor still points inside the list.
		/// </summary>
		protected bool IsGettable(int location, List<GameObject> objectList) {
			if (location < objectList.Count)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Rewinds all four cursors and puts every existing tile back into its inactive pooled
		/// state. The null checks let it run before Awake has built the lists.
		/// </summary>
		public void ResetPools() {
			_pinkLocation = 0;
			_orangeLocation = 0;
			_greenLocation = 0;
			_yellowLocation = 0;

			if (_pinkPool != null)
				for (int i = 0; i < _pinkPool.Count; i++)
					ResetTile(_pinkPool[i]);

			if (_orangePool != null)
				for (int i = 0; i < _orangePool.Count; i++)
					ResetTile(_orangePool[i]);

			if (_greenPool != null)
				for (int i = 0; i < _greenPool.Count; i++)
					ResetTile(_greenPool[i]);

			if (_yellowPool != null)
				for (int i = 0; i < _yellowPool.Count; i++)
					ResetTile(_yellowPool[i]);
		}

		/// <summary>
		/// Each pooled tile must carry a JELL_W_Segment. Through that component the tile is moved
		/// off screen, then it is reparented to the pool and deactivated.
		/// </summary>
		protected void ResetTile(GameObject tile) {
			tile.GetComponent<JELL_W_Segment>().ResetTile();
			tile.transform.SetParent(transform);
			tile.SetActive(false);
		}

		#endregion

		#endregion

	}

}

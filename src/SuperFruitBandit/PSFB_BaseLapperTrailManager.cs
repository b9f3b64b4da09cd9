/*
 * Builds and maintains the visual trail of segments. Init matches the segment list to the length
 * of a field types array, creating extra segments from a fallback prefab or dropping surplus ones,
 * then sets each segment's type and multiplier and darkens its item. RebuildTrail later replaces
 * only items whose type or multiplier changed. The darkening helpers keep the current and target
 * segments apart from the rest. Static methods reach one scene instance, found lazily and cached,
 * so callers need no reference.
 */
using System.Collections.Generic;
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperTrailManager : MonoBehaviour
    {
        [SerializeField] [Header(" -- OPTIONAL CONFIG -- ")]
        [Tooltip("Segment prefab. Only used if more segments are required" +
                 " than provided in _segments.")]
        protected GameObject FALLBACK_segmentPrefab;
        [SerializeField]
        [Tooltip("Segments.")] 
        protected PSFB_BaseLapperSegment[] _assignedSegments;

        [Space] [SerializeField]
        [Tooltip("Item prefabs. Index corresponds to Trail Types.")] 
        protected PSFB_BaseLapperItem[] _itemPrefabs;

        #region CACHED VALUES
        /// <summary>
        /// Working segment list: the assigned segments first, then any created at runtime. Its
        /// count is the trail size reported by GetTrailSize.
        /// </summary>
        protected List<PSFB_BaseLapperSegment> _segments = new List<PSFB_BaseLapperSegment>(); 
        /// <summary>
        /// Init stores these arrays by reference, so RebuildTrail's writes also change the arrays
        /// the caller passed in.
        /// </summary>
        protected byte[] _trailStructure;
        protected int[] _multipliers;

        protected static PSFB_BaseLapperTrailManager _bltmInst = null;
        #endregion

        #region INSTANCE ACCESS
        /// <summary>
        /// Searches the scene on first use and caches the result in the static field. It returns
        /// null if no manager is found.
        /// </summary>
        protected static PSFB_BaseLapperTrailManager _baseLapperTrailManagerInstance
        {
            get
            {
                if (_bltmInst == null)
                {
                    _bltmInst = FindObjectOfType<PSFB_BaseLapperTrailManager>();
                }

                return _bltmInst;
            }
        }
        #endregion

        #region LOGIC

        //-- Segments --
        public virtual PSFB_BaseLapperSegment DoGetSegmentByIndex(byte index)
        {
            int i = index;

            // An out-of-range index logs an error and returns null instead of throwing.
            if (_segments.Count > i)
            {
                return _segments[i];
            }
            Debug.LogError("LAPPER: Segment with index " + i + " does not exist. Largest index is " + (_segments.Count - 1));
            return null;
        }

        //-- Items --
        protected virtual PSFB_BaseLapperItem DoGetItem(byte itemType)
        {
            int i = itemType;

            PSFB_BaseLapperItem newItem = null;
            GameObject newItemObject = null;

            // The prefab is chosen by item type. The clone is created at the origin and left
            // inactive, so the caller must position and activate it.
            if (_itemPrefabs.Length > itemType)
            {
                newItemObject = Instantiate(_itemPrefabs[i].gameObject, Vector3.zero, Quaternion.identity);

                newItemObject.SetActive(false);
                newItem = newItemObject.GetComponent<PSFB_BaseLapperItem>();

                if (newItem == null)
                {
                    Debug.LogError("LAPPER: " + newItemObject.name + " is not a valid item prefab because it does not have a BaseLapperItem script attached!");
                }
            }
            else
            {
                // if an item of undefined type is requested, return a blank
                Debug.LogError("LAPPER: There is no prefab for item if type: " + i + " ! Creating new...");
                // An unknown type still yields an item: an empty object with a bare item
                // component.
                newItemObject = new GameObject("__ERROR: UNKNOWN ITEM__");
                newItem = newItemObject.AddComponent<PSFB_BaseLapperItem>();
            }

            return newItem;
        }
        #endregion

        #region INTERFACE
        //-- Trail management --
        public virtual void Init(byte[] trailStructure, int[] multipliers)
        {
            // Segments created by an earlier Init are destroyed, while assigned ones are kept and
            // reused.
            for (int i = 0; i < _segments.Count; i++)
            {
                if (_segments[i] != null && System.Array.IndexOf(_assignedSegments, _segments[i]) < 0)
                {
                    Destroy(_segments[i].gameObject);
                }
            }
            _segments.Clear();
            for (int i = 0; i < _assignedSegments.Length; i++)
            {
                _segments.Add(_assignedSegments[i]);
            }

            // if we don't have enough segments to construct the trail, create new ones
            if (_assignedSegments.Length != trailStructure.Length)
            {
                // Example: 16 assigned segments and a 20-field trail give an offset of 4 and four
                // new segments. With 24 assigned, the offset is -4 and RemoveRange(20, 4) drops
                // the last four from the list without destroying them.
                int offset = trailStructure.Length - _assignedSegments.Length;

                // too few
                if (offset > 0)
                {
                    for (int i = 0; i < offset; i++)
                    {
                        CreateSegment(FALLBACK_segmentPrefab);
                    }
                }
                // too many 
                else
                {
                    _segments.RemoveRange(_segments.Count + offset, -offset);
                }
            }

            _trailStructure = trailStructure;
            _multipliers = multipliers;

            // init segments
            for (int i = 0; i < _segments.Count; i++)
            {
                // Both arrays must be at least as long as the segment list, which now equals the
                // trail length.
                _segments[i].Init(_trailStructure[i], _multipliers[i]);
                _segments[i].GetItem().ForceDarkenedState();
            }
        }

        public virtual void RebuildTrail(byte[] trailStructure, int[] multipliers)
        {
            // Only segments that already hold an item are compared. A field whose type or
            // multiplier differs is written into the stored arrays and gets a new item through
            // AddItem.
            for (int i = 0; i < trailStructure.Length; i++)
            {
                if (_segments[i].HasItem())
                {
                    if ((_segments[i].GetItemType() != trailStructure[i])
                        || (_segments[i].GetItemMultiplier() != multipliers[i]))
                    {
                        _trailStructure[i] = trailStructure[i];
                        _multipliers[i] = multipliers[i];

                        _segments[i].AddItem(_trailStructure[i], multipliers[i]);
                    }
                }
            }
        }

        // called by Init to add new segments depending on trail structure
        protected virtual void CreateSegment(GameObject prefab)
        {
            PSFB_BaseLapperSegment newSegment = null;
            GameObject newSegmentObject = null;

            // Without a usable prefab an error is logged. The new entry is still added to the
            // list, so the count keeps matching the trail length.
            if (prefab != null)
            {
                newSegmentObject = Instantiate(prefab, transform.position, Quaternion.identity);
                newSegment = newSegmentObject.GetComponent<PSFB_BaseLapperSegment>();

                if (newSegment == null)
                {
                    Debug.LogError("LAPPER: " + prefab.name + " is not a valid segment prefab because it does not have a BaseLapperSegment script attached!");
                }

                newSegmentObject.transform.SetParent(transform, false);
            }
            else
            {
                Debug.LogError("There is no segment prefab attached, yet there are also not enough segments in Assigned Segments!");
            }

            _segments.Add(newSegment);
            OnSegmentCreated(newSegmentObject);
        }
        #endregion

        #region PUBLIC STATIC API
        // -- GameObjects --

        public static PSFB_BaseLapperSegment GetSegmentByIndex(byte index)
        {
            return _baseLapperTrailManagerInstance.DoGetSegmentByIndex(index);
        }

        public static PSFB_BaseLapperItem GetItem(byte itemType)
        {
            return _baseLapperTrailManagerInstance.DoGetItem(itemType);
        }

        public static byte GetTrailSize()
        {
            // The count is returned as a byte, so it is exact only for up to 255 segments.
            return (byte)_baseLapperTrailManagerInstance._segments.Count;
        }
        #endregion

        #region UTILITY
        // -- visual utility --
        protected virtual void OnSegmentCreated(GameObject segment)
        {

        }
        #endregion

        #region COROUTINES
        public void DarkenNonCurrentSegments(int currentSegment, int targetSegment)
        {
            // Darkens every segment's item except the current and target ones, whose lighting is
            // left unchanged.
            for (int i = 0; i < _segments.Count; i++)
            {
                if (i != currentSegment && i != targetSegment)
                {
                    _segments[i].GetItem().Darken();
                }
            }
        }

        public void SemiLightUp(int index, int targetSegment)
        {
            // The target is skipped so its own highlight is kept. Every segment other than index
            // and target is then darkened.
            if (index != targetSegment)
            {
                _segments[index].GetItem().SemiLightUp();
            }
            DarkenNonCurrentSegments(index, targetSegment);
        }

        #endregion
    }
}

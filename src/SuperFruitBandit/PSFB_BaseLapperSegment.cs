/*
 * Holds one position on the lapper trail and the item sitting on it. Items come from
 * PSFB_BaseLapperTrailManager.GetItem by type code, go under the item container and get the
 * multiplier. Init replaces any existing item at once, while AddItem waits a fixed delay before
 * replacing one that is already there. Queries on an empty segment return sentinel values instead
 * of failing.
 */
using LordeLix.IGCommon_2_48;
using LordeLix.Utills;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_BaseLapperSegment : MonoBehaviour
    {
        #region Config
        /// <summary>
        /// Sentinel results of GetItemType and GetItemMultiplier when the segment holds no item.
        /// </summary>
        protected const byte NO_ITEM_CODE_RETURN = 255;
        protected const int NO_ITEM_MULTP_RETURN = -1;
        #endregion

        #region Fields - Private
        /// <summary>
        /// Seconds DelayedAddItem waits before swapping out an existing item.
        /// </summary>
        private float _maxDelayOnSymbolSwitching = 2f;
        #endregion

        #region Fields - Protected

        #region Optional Setup
        /// <summary>
        /// Both containers are optional; when left empty the segment's own transform is used.
        /// </summary>
        [SerializeField]
        [Header(" -- OPTIONAL CONFIG -- ")]
        [Tooltip("Agent container transform.")]
        protected Transform _agentContainer;

        [Tooltip("Item container transform.")]
        [SerializeField]
        protected Transform _itemContainer;
        #endregion

        #region Cache
        protected PSFB_BaseLapperItem _item;
        protected bool _hasInit;
        #endregion

        #endregion


        #region Initialization Methods
        /// <summary>
        /// Destroys any previous item first so a re-initialised segment keeps only one.
        /// </summary>
        internal virtual void Init(byte type, int multiplier)
        {
            DestroyItem();
            InitializeItemRoutine(type, multiplier);
            _hasInit = true;
        }
        #endregion

        #region Overridables
        internal virtual void OnVisit(PSFB_BaseLapperCollectorAgent agent)
        {
        }

        /// <summary>
        /// Returns whether an item was there to handle the selection by the agent.
        /// </summary>
        internal virtual bool OnLanded(PSFB_BaseLapperCollectorAgent agent)
        {
            if (_item != null)
            {
                _item.OnSelect(agent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// An existing item is replaced only after a delay; an empty segment gets the new item at
        /// once, lit up and without its collect text.
        /// </summary>
        public virtual void AddItem(byte type, int multiplier)
        {
            if (_item != null) {
                IG_MainGame.RemoteStartCoroutine(DelayedAddItem(type, multiplier));
            } else {
                InitializeItemRoutine(type, multiplier, true);
            }
        }

        /// <summary>
        /// Checks the item again after the wait, since it may have been destroyed in the meantime.
        /// </summary>
        private IEnumerator DelayedAddItem(byte type, int multiplier) {
            yield return new WaitForSeconds(_maxDelayOnSymbolSwitching);

            if (_item != null) {
                DestroyItem();
            }
            InitializeItemRoutine(type, multiplier, true);
        }


        /// <summary>
        /// The _item reference is not cleared; Unity's null check on it reports null only once the
        /// object is really destroyed.
        /// </summary>
        public virtual void DestroyItem()
        {
            if (_item != null)
            {
                Destroy(_item.gameObject);
            }
        }

        public bool HasItem()
        {
            return _item == null ? false : true;
        }

        public PSFB_BaseLapperItem GetItem()
        {
            return _item;
        }

        public virtual byte GetItemType()
        {
            if (_item != null)
            {
                return _item.GetItemType();
            }
            return NO_ITEM_CODE_RETURN;
        }

        public virtual int GetItemMultiplier()
        {
            if (_item != null)
            {
                return _item.GetItemMultiplier();
            }
            return NO_ITEM_MULTP_RETURN;
        }

        /// <summary>
        /// isLightened is true on the AddItem paths, which light the new item and hide its collect
        /// text.
        /// </summary>
        protected virtual void InitializeItemRoutine(byte type, int multiplier, bool isLightened = false)
        {
            _item = PSFB_BaseLapperTrailManager.GetItem(type);
            _item.transform.SetParent(GetItemContainerTransform(), false);
            _item.Init(multiplier);
            _item.gameObject.SetActive(true);

            if (isLightened)
            {
                _item.LightUp();
                _item.DisplayCollectText(false);
            }
        }

        public virtual Transform GetAgentContainerTransfom()
        {
            return _agentContainer == null ? transform : _agentContainer;
        }

        public virtual Transform GetItemContainerTransform()
        {
            return _itemContainer == null ? transform : _itemContainer;
        }

        #endregion
    }
}

using System;
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// One symbol place on the reels. Initialize puts a symbol's static, idle and win objects in it
    /// as children, and SetState shows the one for the state.
    /// </summary>
    public class IGB_ReelSymbol : MonoBehaviour
    {
        /// <summary>
        /// Index of the symbol shown, one below its result value; -1 before the first Initialize.
        /// </summary>
        protected int _symbolIndex = -1;
        protected GameObject _staticObject;
        protected GameObject _idleObject;
        protected GameObject _winObject;
        protected AudioClip _winSound;
        protected float _winVolume = 1;
        protected float _winDuration = -1;
        protected ReelSymbolState _currentState;
        protected bool _hasInitialized;

        /// <summary>
        /// Replaces the children with copies of the symbol's prefabs. A missing idle or win prefab
        /// uses the static one; a missing static prefab leaves the place empty.
        /// </summary>
        public virtual void Initialize(int symbolIndex, GameObject staticPrefab, GameObject idlePrefab, GameObject winPrefab, AudioClip winSound = null, float winVolume = 1, float winDuration = -1)
        {
            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
            IGB_GameStageHandler.ChangingToFeature += HandleChangingToFeature;

            _symbolIndex = symbolIndex;
            _winSound = winSound;
            _winVolume = winVolume;
            _winDuration = winDuration;

            for (int i = 0; i < transform.childCount; ++i)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            _staticObject = null;
            _idleObject = null;
            _winObject = null;

            if (staticPrefab == null)
            {
                Debug.LogError("IGB_ReelSymbol: no static prefab for symbol " + symbolIndex + ".", this);
                return;
            }

            if (idlePrefab == null)
            {
                idlePrefab = staticPrefab;
            }

            if (winPrefab == null)
            {
                winPrefab = staticPrefab;
            }

            _staticObject = CreateChild(staticPrefab);
            _idleObject = CreateChild(idlePrefab);
            _winObject = CreateChild(winPrefab);

            _hasInitialized = true;
            SetState(_currentState, true);
        }

        /// <summary>
        /// Shows the object of the state and hides the others. Without force, setting the current
        /// state again does nothing.
        /// </summary>
        public virtual void SetState(ReelSymbolState state, bool force)
        {
            if (state == _currentState && !force)
            {
                return;
            }

            _currentState = state;

            if (_staticObject != null)
            {
                _staticObject.SetActive(state == ReelSymbolState.Static);
            }
            if (_idleObject != null)
            {
                _idleObject.SetActive(state == ReelSymbolState.Idle);
            }
            if (_winObject != null)
            {
                _winObject.SetActive(state == ReelSymbolState.Win);
            }
        }

        public ReelSymbolState GetState()
        {
            return _currentState;
        }

        public int GetSymbolIndex()
        {
            return _symbolIndex;
        }

        public virtual void PlayWinSound()
        {
            if (_winSound != null)
            {
                IGB_SoundManager.PlaySFX(_winSound, 0, _winDuration);
            }
        }

        /// <summary>
        /// Before a feature starts, the win sound stops and the symbol goes back to static.
        /// </summary>
        protected virtual void HandleChangingToFeature(object sender, EventArgs e)
        {
            if (_winSound != null)
            {
                IGB_SoundManager.StopSFX(_winSound);
            }
            SetState(ReelSymbolState.Static, true);
        }

        private GameObject CreateChild(GameObject prefab)
        {
            GameObject child = Instantiate(prefab);
            child.transform.SetParent(transform, false);
            child.transform.localPosition = Vector3.zero;
            return child;
        }

        protected virtual void OnDestroy()
        {
            IGB_GameStageHandler.ChangingToFeature -= HandleChangingToFeature;
        }
    }
}

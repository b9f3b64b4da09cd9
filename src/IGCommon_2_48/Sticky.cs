/*
 * Serializable data holder for one sticky symbol, with its reel and position indices, symbol id,
 * state flags, scene objects and prefab, and no behaviour of its own.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
    /// <summary>
    /// Data object describing a sticky symbol on the reels.
    /// </summary>
    [System.Serializable]
    public class Sticky
    {
        public string name;
        public bool isFilled;
        public bool wasHereBefore;
        public int stickySymbol;
        public int reel;
        public int position;
        public int nextPosition;
        public GameObject element;
        public GameObject stickyOverlay;
        public GameObject stickyOverlayChild;
        public ValidSticky currentStickyPrefab;
        public bool hasWon;
        public bool wasWin;
    }
}

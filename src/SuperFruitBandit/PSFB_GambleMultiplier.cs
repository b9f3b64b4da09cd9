/*
 * Shows which gamble option is chosen, through a static singleton. SetMultiplier enables the
 * object, turns every option label off, then turns on the single label matching the gamble type.
 * The object starts hidden and appears only after the first selection.
 */
using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleMultiplier : MonoBehaviour
    {

        [SerializeField]
        private GameObject _blacks;
        [SerializeField]
        private GameObject _reds;
        [SerializeField]
        private GameObject _odds;
        [SerializeField]
        private GameObject _evens;
        [SerializeField]
        private GameObject _hearts;
        [SerializeField]
        private GameObject _diamonds;
        [SerializeField]
        private GameObject _clubs;
        [SerializeField]
        private GameObject _spades;
        [SerializeField]
        private GameObject _single;
        [SerializeField]
        private GameObject _double;
        [SerializeField]
        private GameObject _luckPicker;

        /// <summary>
        /// Set in Awake. SetMultiplier dereferences it directly, so it needs an awakened instance.
        /// </summary>
        private static PSFB_GambleMultiplier _instance;
        private void Awake()
        {
            _instance = this;
            // Hidden until the first SetMultiplier call enables it again.
            _instance.gameObject.SetActive(false);
        }

        public static void SetMultiplier(GambleType gambleType)
        {
            _instance.gameObject.SetActive(true);

            // Every label is cleared first, so at most one stays visible. A gamble type without a
            // matching case leaves them all hidden.
            _instance._blacks.SetActive(false);
            _instance._reds.SetActive(false);
            _instance._odds.SetActive(false);
            _instance._evens.SetActive(false);
            _instance._hearts.SetActive(false);
            _instance._diamonds.SetActive(false);
            _instance._clubs.SetActive(false);
            _instance._spades.SetActive(false);
            _instance._single.SetActive(false);
            _instance._double.SetActive(false);
            _instance._luckPicker.SetActive(false);

            // Each case maps one GambleType to its own label object, with no fallthrough between
            // cases.
            switch (gambleType)
            {
                case GambleType.Blacks:
                    _instance._blacks.SetActive(true);
                    break;
                case GambleType.Reds:
                    _instance._reds.SetActive(true);
                    break;
                case GambleType.Odds:
                    _instance._odds.SetActive(true);
                    break;
                case GambleType.Evens:
                    _instance._evens.SetActive(true);
                    break;
                case GambleType.Hearts:
                    _instance._hearts.SetActive(true);
                    break;
                case GambleType.Diamonds:
                    _instance._diamonds.SetActive(true);
                    break;
                case GambleType.Clubs:
                    _instance._clubs.SetActive(true);
                    break;
                case GambleType.Spades:
                    _instance._spades.SetActive(true);
                    break;
                case GambleType.Single:
                    _instance._single.SetActive(true);
                    break;
                case GambleType.Double:
                    _instance._double.SetActive(true);
                    break;
                case GambleType.LuckyPicker:
                    _instance._luckPicker.SetActive(true);
                    break;
            }
        }
    }
}

/*
 * Keeps a five-card history of gamble results through a static singleton. AddCard shows the panel,
 * moves each sprite one slot back (dropping the oldest) and puts the new card in slot 0.
 */
using UnityEngine;

namespace LordeLix.SuperFruitBandit
{
    public class PSFB_GambleLastResult : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] _cardSprites;
        [SerializeField]
        private SpriteRenderer[] _cards;
        [SerializeField]
        private GameObject _panel;

        private static PSFB_GambleLastResult _instance;
        private void Awake()
        {
            // The last instance to wake becomes the target of AddCard. AddCard cannot be used
            // before any instance has woken.
            _instance = this;

            foreach (SpriteRenderer card in _cards)
            {
                card.sprite = null;
            }
            _panel.SetActive(false);
        }

        /// <summary>
        /// cardNumber is 1-based: card 1 uses _cardSprites[0]. _cards needs at least five entries,
        /// and shifting starts from the end so no sprite is overwritten before it is copied.
        /// </summary>
        public static void AddCard(int cardNumber)
        {
            _instance._panel.SetActive(true);
            _instance._cards[4].sprite = _instance._cards[3].sprite;
            _instance._cards[3].sprite = _instance._cards[2].sprite;
            _instance._cards[2].sprite = _instance._cards[1].sprite;
            _instance._cards[1].sprite = _instance._cards[0].sprite;
            _instance._cards[0].sprite = _instance._cardSprites[cardNumber - 1];
        }
    }
}

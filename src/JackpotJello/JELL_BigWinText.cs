/*
 * Lays out a big-win message and drops it in one letter at a time. SpawnText builds one letter
 * object per character, but only when the text differs from the last one shown. SpawnLetters then
 * sets the characters, waits a frame, measures the letters and centres them on this object's
 * origin before animating them in turn. Letters and the last text are cached, so repeating the
 * same message only replays the animation. A line wider than the limit is shrunk by scaling this
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LordeLix.JackpotJello {
    public class JELL_BigWinText : MonoBehaviour {

        //============================= TUNING VARIABLES ============================//

        [SerializeField, Tooltip("Letter prefab. [REQUIRED]")] protected GameObject _letterPrefab;

        /// <summary>
        /// Gap between neighbouring letters in local units, counted once per gap in both the total
        /// width and the positions.
        /// </summary>
        [SerializeField] protected float _textPadding;

        //============================= PUBLIC VARIABLES ============================//

        [Space]
        [SerializeField, Tooltip("Time offset per letter spawn. [Default = 0.05f]")] protected float _spawnOffsetPeriod = 0.05f;

        [Tooltip("Y Position to spawn the letters at. [Default = 1.0f]")]
        [SerializeField] protected float _dropFromYPosition = 1.0f;

        [Tooltip("Maximum Width of the text on screen. [Default = 1.2f]")]
        [SerializeField] protected float _maxWidth = 1.2f;

        //============================= DECLARE VARIABLES ============================//

        protected List<JELL_BigWinLetter> _cachedLetters = new List<JELL_BigWinLetter>();
        /// <summary>
        /// Updated only after the spacing pass, so a rebuild that gets interrupted is redone on the
        /// next call.
        /// </summary>
        protected string _cachedText = string.Empty;

        //============================= FUNCTIONS ============================//

        public virtual void SpawnText(string text) {
            //  INTERUPT EXISTING COROUTINES
            StopAllCoroutines();

            //  ONLY CLEAR AND OVERRIDE IF THE TEXT IS DIFFERENT
            if (text != _cachedText) {
                //  CLEAR EXISTING LETTERS THAT ARE CACHED
                ClearCurrentLetters();

                //  INITIALISE
                for (int i = 0; i < text.Length; i++) {
                    // New letters start inactive until InitialiseMessage turns them on. The text
                    // needs at least one character, because later steps read index 0.
                    _cachedLetters.Add(CreateLetter());
                }
            }

            //  START SPAWNING THE LETTERS
            StartCoroutine(SpawnLetters(text));
        }

        protected virtual IEnumerator SpawnLetters(string inputText) {
            int index = 0;

            //  INIT IF DIFFERENT
            if (inputText != _cachedText) {
                // Sets the characters and activates the letters first. The renderer bounds are
                // read one frame after the text is set.
                InitialiseMessage(inputText);
                yield return null;
                InitialiseLetterSpacing();
                _cachedText = inputText;
            }

            do {
                //  ANIMATE IT IN
                _cachedLetters[index].AnimateIn();

                //  IF IT'S NOT A SPACE WAIT - LETTERS WITH SPACES LOOK FUNKY AF
                if (inputText[index] != ' ') {
                    // Spaces add no delay, so the next letter follows at once. Example: "BIG WIN"
                    // waits 0.05 s after each of its six letters but not after the space.
                    yield return new WaitForSeconds(_spawnOffsetPeriod);
                }

                //  INCREMENT
                index++;
            } while (index < inputText.Length);
        }

        /// <summary>
        /// Expects one cached letter per character of the message. It also resets this object's
        /// scale to 1, so the spacing pass measures world bounds at scale 1 and scales from there.
        /// </summary>
        protected virtual void InitialiseMessage(string message) {

            //  INIT LETTERS
            for (int i = 0; i < _cachedLetters.Count; i++) {
                //  ACTIVATE
                _cachedLetters[i].gameObject.SetActive(true);

                //  SET LETTER
                _cachedLetters[i].SetText(message[i].ToString());

                //  SET START POSITION
                _cachedLetters[i].transform.localPosition = new Vector3(0.0f, _dropFromYPosition, 0.0f);

                //  RESET
                transform.localScale = Vector3.one;
            }
        }

        protected virtual void InitialiseLetterSpacing() {

            //  CALCS
            var width = GetTotalTextWidth() / 2;
            var position = -width;

            // Positions are letter centres. Example: three letters 0.2 wide with padding 0.05 give
            // a total of 0.7, a half width of 0.35, and centres at -0.25, 0 and 0.25.
            position += _cachedLetters[0].GetLetterSpacing();

            _cachedLetters[0].SetStartPosition(position, _dropFromYPosition);
            _cachedLetters[0].SetEndPosition(position, 0);

            for (int i = 1; i < _cachedLetters.Count; i++) {
                //  SET THE POSITION
                position += _cachedLetters[i - 1].GetLetterSpacing();
                // Each step adds the previous letter's half width, this letter's half width and
                // the padding.
                position += _cachedLetters[i].GetLetterSpacing();
                position += _textPadding;

                //  MATCH THE LETTER
                _cachedLetters[i].SetStartPosition(position, _dropFromYPosition);
                _cachedLetters[i].SetEndPosition(position, 0);
            }

            //  SCALING
            if (width > _maxWidth) {
                // Example: a half width of 1.5 with a limit of 1.2 gives a scale of 0.8.
                var scale = _maxWidth / width;

                transform.localScale = new Vector3(scale, scale);
            }
        }

        protected virtual float GetTotalTextWidth() {
            float width = 0.0f;

            for (int i = 0; i < _cachedLetters.Count; i++) {
                width += _cachedLetters[i].GetLetterWidth();
            }

            // Letter widths plus one padding per gap, so a single letter gets no padding.
            return width + (_textPadding * (_cachedLetters.Count - 1));
        }

        protected virtual JELL_BigWinLetter CreateLetter() {
            // Each letter is parented to this object at its world position and stays inactive
            // until InitialiseMessage. The prefab must carry a JELL_BigWinLetter.
            GameObject letterObject = Instantiate(_letterPrefab, Vector3.zero, Quaternion.identity);

            letterObject.transform.SetParent(transform);
            letterObject.transform.position = transform.position;
            letterObject.SetActive(false);

            return letterObject.GetComponent<JELL_BigWinLetter>();
        }

        protected virtual void ClearCurrentLetters() {
            for (int i = 0; i < _cachedLetters.Count; i++) {
                // Destroy takes effect at the end of the frame, but the list is emptied now so the
                // new letters go into an empty list.
                Destroy(_cachedLetters[i].gameObject);
            }

            _cachedLetters.Clear();
        }
    }
}

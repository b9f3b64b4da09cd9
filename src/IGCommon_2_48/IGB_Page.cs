/*
 * Shows one titled paytable entry whose content is split across several sub-page GameObjects, and
 * steps through those sub-pages forwards or backwards. ShowPage and FinalPage open the entry on
 * its first or last sub-page, and ClosePage hides everything. NextPage and LastPage move within
 * the entry and return true when a step runs past either end, which tells the caller to switch to
 * another entry. _currentPage is the only state kept between calls, and the stepping methods hide
 * the neighbour of the new index on the assumption that it is the sub-page now shown.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
    public class IGB_Page : MonoBehaviour {
        [SerializeField]
        protected string _titles;
        [SerializeField]
        protected GameObject _highlight;
        [SerializeField]
        protected GameObject[] _pages;
        [SerializeField]
        protected TextMesh _titleBox;
        /// <summary>
        /// Read by IGB_Paytable when stepping back into this entry: when true the entry reopens on
        /// its first sub-page instead of its last.
        /// </summary>
        [SerializeField]
        protected bool _RestartLoopOnReturn;

        protected int _currentPage;

        public bool RestartLoopOnReturn {
            get { return _RestartLoopOnReturn; }
        }

        /// <summary>
        /// Null, empty and single-element arrays all count as one page.
        /// </summary>
        public bool HasMultiplePages() {
            if (_pages != null && _pages.Length >= 2) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only activates sub-page 0 and does not hide the others, so callers close every entry
        /// first, as IGB_Paytable.ChangePageUpdate does.
        /// </summary>
        public virtual void ShowPage () {
            if(_titleBox != null) {
                _titleBox.text = _titles;
            }

            if (_highlight != null) {
                _highlight.SetActive (true);
            }

            _currentPage = 0;
            if (_pages != null && _pages.Length > 0) {
                _pages [_currentPage].SetActive (true);
            }
        }

        /// <summary>
        /// Hides the highlight and every sub-page but leaves _currentPage unchanged.
        /// </summary>
        public virtual void ClosePage () {
            if (_highlight != null) {
                _highlight.SetActive (false);
            }

            if (_pages != null) {
                for (int i = 0; i < _pages.Length; i++) {
                    _pages[i].SetActive (false);
                }
            }
        }

        /// <summary>
        /// Returns true when the caller should leave this entry, which happens at once with zero or
        /// one sub-page. With three sub-pages at index 2, the index becomes 3, sub-page 2 is
        /// hidden, the index wraps to 0 and true is returned without showing anything. At index 0
        /// it hides 0, shows 1 and returns false.
        /// </summary>
        public virtual bool NextPage () {
            
            if(_titleBox != null) {
                _titleBox.text = _titles;
            }

            if (_highlight != null) {
                _highlight.SetActive(true);
            }

            if (_pages != null) {
                if (_pages.Length <= 1) {
                    return true;
                }

                _currentPage++;

                if (_currentPage > _pages.Length - 1) {
                    _pages[_currentPage - 1].SetActive (false);
                    _currentPage = 0;
                    return true;
                } else {
                    _pages[_currentPage - 1].SetActive (false);
                    _pages [_currentPage].SetActive (true);
                    return false;
                }
            } 

            return false;
        }

        /// <summary>
        /// Like ShowPage but lands on the last sub-page; nothing else is hidden here.
        /// </summary>
        public virtual void FinalPage () {
            if(_titleBox != null) {
                _titleBox.text = _titles;
            }

            if (_highlight != null) {
                _highlight.SetActive (true);
            }

            if (_pages != null && _pages.Length > 0) {
                _currentPage = _pages.Length - 1;
                _pages [_currentPage].SetActive (true);
            }
        }

        /// <summary>
        /// Mirror of NextPage. On underflow from index 0 the index is set to the last sub-page and
        /// true is returned without activating it, leaving the display to the caller.
        /// </summary>
        public virtual bool LastPage () {
            
            if(_titleBox != null) {
                _titleBox.text = _titles;
            }

            if (_highlight != null) {
                _highlight.SetActive (true);
            }

            if (_pages != null) {
                if (_pages.Length <= 1) {
                    return true;
                }

                _currentPage--;

                if(_currentPage < 0) {
                    _pages[_pages.Length - 1].SetActive(false);
                    _currentPage = _pages.Length - 1;
                    return true;
                } else {
                    _pages[_currentPage + 1].SetActive(false);
                    _pages[_currentPage].SetActive(true);
                    return false;
                }
            }

            return false;        
        }        
    }
}

/*
 * Drives a paytable screen made of IGB_Page entries through static entry points that forward to
 * the most recently awoken instance. Awake records that instance and looks up an optional data
 * loader on the same GameObject, and Start runs the loader and then shows entry 0. Next and
 * previous requests first let the current entry step through its own sub-pages and change entry
 * only when the entry reports running past an end. Entry indexes wrap at both ends through
 * PageNumberCheck.
 */
using UnityEngine;

namespace LordeLix.IGCommon_2_48 {
    public class IGB_Paytable : MonoBehaviour {
        /// <summary>
        /// Set in Awake; the static methods need an instance to have woken first.
        /// </summary>
        protected static IGB_Paytable _instance;
        [Header("Pages")]
        [SerializeField]
        protected IGB_Page[] _pages;
        [Header("Other")]
        protected int _currentPage;
        protected IGB_PaytableDataLoader _paytablePageLoader;

        protected virtual void Awake () { 				
            _paytablePageLoader = GetComponent<IGB_PaytableDataLoader> ();
            _instance = this;
        }

        protected virtual void Start () {
            if(_paytablePageLoader != null) {
                _paytablePageLoader.LoadData ();
            }

            _currentPage = 0;
            ChangePageUpdate ();
        }

        /// <summary>
        /// Static forwarder; requests are routed to _instance.
        /// </summary>
        public static void NextPage () {
            _instance.TheNextPage ();
        }

        protected virtual void TheNextPage () {
            if (_pages != null) {
                // The entry returns true only when it has no further sub-page in this direction,
                // so only then does the paytable move on.
                bool clearPage = _pages [_currentPage].NextPage (); 
                if(clearPage) {
                    _currentPage++;    
                    PageNumberCheck ();
                    ChangePageUpdate ();
                }
            }
        }

        public static void LastPage () {
            _instance.ThePreviousPage ();
        }

        protected virtual void ThePreviousPage () {
            if (_pages != null) {
                bool clearPage = _pages [_currentPage].LastPage ();
                if(clearPage) {
                    _currentPage--;
                    PageNumberCheck ();

                    // Going back into a multi-page entry opens it at its final sub-page unless it
                    // asks to restart. Every entry is closed first because FinalPage hides nothing
                    // itself.
                    if(_pages [_currentPage].HasMultiplePages () && !_pages [_currentPage].RestartLoopOnReturn) {
                        for (int i = 0; i < _pages.Length; ++i) {
                            _pages [i].ClosePage ();
                        }

                        _pages [_currentPage].FinalPage ();
                    } else {
                        ChangePageUpdate ();
                    }
                }
            }
        }

        public static void GoToPage (int page) {
            _instance.GoToThePage (page);
        }

        /// <summary>
        /// Any integer is accepted, but it is wrapped only once: with 4 entries, 5 becomes 0 and -3
        /// becomes 3.
        /// </summary>
        protected virtual void GoToThePage (int page) {
            _currentPage = page;
            PageNumberCheck ();
            ChangePageUpdate ();
        }

        /// <summary>
        /// Past the end becomes 0 and below 0 becomes the last index, which makes next and previous
        /// wrap around.
        /// </summary>
        protected virtual void PageNumberCheck () {
            if (_pages != null) {
                if (_currentPage > _pages.Length - 1) {
                    _currentPage = 0;
                } else if (_currentPage < 0) {
                    _currentPage = _pages.Length - 1;
                }
            }
        }

        /// <summary>
        /// Closes every entry, then opens the current one from its first sub-page.
        /// </summary>
        protected virtual void ChangePageUpdate () { 
            if (_pages != null) {
                for (int i = 0; i < _pages.Length; ++i) {
                    _pages [i].ClosePage ();
                }

                _pages [_currentPage].ShowPage ();
            }
        }
    }
}

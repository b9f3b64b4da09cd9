/*
 * Snaps a vertical ScrollRect to one of a fixed list of option rows and tracks which one is
 * selected. RefreshScreens spreads one normalized stop per option between 0 and 1 and starts an
 * eased scroll toward the selection. Update moves verticalNormalizedPosition toward targetV each
 * frame, or jumps there once after OnEnable. The drag handlers stop the easing while a drag is in
 * progress and snap to the nearest stop when it ends, raising OnSelectionMade. Because position 1
 * is the top, stop indices run opposite to option indices, and the option index also names the
 * content child that the overlay follows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoBehaviour
{
    public event Action<bool> OnSelectionMade;
    
    [SerializeField]
    private GameObject _selectorCover;

    [SerializeField]
    private GameObject _selectorOverlay;

    [SerializeField]
    private Text _selectorText;

    [SerializeField]
    private List<GameObject> _removalExceptions;

    /// <summary>
    /// Option index where 0 is the top row; it corresponds to the stop at _points.Length - 1.
    /// </summary>
    public int selected { get; private set; }

    private float[] _points;

    private float _stepSize;

    private ScrollRect _scrollRect;

    private bool _lerpV;

    private float targetV;

    private bool _jumpV;

    private string _prefix = string.Empty;

    private string[] _options;

    public RectTransform content
    {
        get
        {
            if(_scrollRect == null)            
            {
                _scrollRect = GetComponent<ScrollRect>();
            }

            return _scrollRect.content;
        }
        

    }

    protected virtual void Awake()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    protected virtual void OnEnable()
    {
        // The jump is only flagged at end of frame and applied by the following Update.
        StartCoroutine( WaitForRenderFrame( delegate {
            _jumpV = true;
            ManualUpdateCoverPosition();
        }));
    }

    protected IEnumerator WaitForRenderFrame(Action callback)
    {
        yield return new WaitForEndOfFrame();

        if(callback != null)
        {
            callback();
        }
    }

    public virtual void RefreshScreens( string prefix, string[] options, int selection)
    {
        _prefix = prefix;
        _options = options;
        if (_options.Length > 0)
        {
            _points = new float[_options.Length];
            // With three options the step is 0.5, giving stops 0, 0.5 and 1; a single option gets
            // one stop at 0.
            _stepSize = _options.Length > 1 ? 1.0f / ( _options.Length - 1) : 0.0f;
            for (int i = 0; i < _options.Length; i++)
            {
                _points[i] = i * _stepSize;
            }
        }
        else {
            _points = new float[0];
        }

        _selectorCover.SetActive(true);
        selected = selection;

        // The index is reversed because a verticalNormalizedPosition of 1 is the top; with three
        // options, selection 0 gives target 2 and a targetV of 1.
        int target = _options.Length - selection - 1;
        if (_points.Length > 0)
        {
            targetV = _points[target];
            _lerpV = true;
        }
    }

    public virtual void Clear()
    {
        if(_scrollRect != null)
        {
            // Destroy is deferred until the end of the frame, so removing children while
            // enumerating the content does not disturb the loop.
            foreach (Transform tr in _scrollRect.content)
            {
                if(!_removalExceptions.Contains(tr.gameObject))
                {
                    Destroy(tr.gameObject);
                }
            }
        }
    }

    protected virtual void Update()
    {
        if ( _lerpV )
        {
            // The interpolation factor scales with elasticity and frame time, so movement slows as
            // the gap closes; easing stops once Mathf.Approximately treats the two values as
            // equal.
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp( _scrollRect.verticalNormalizedPosition, targetV, 100 * _scrollRect.elasticity * Time.deltaTime);
            ManualUpdateCoverPosition();
            // Tried setting multiple thresholds, this seems to work over frame-independent delta times

            if ( Mathf.Approximately( _scrollRect.verticalNormalizedPosition, targetV ) )
            {
                _lerpV = false; 
            }
        }

        // Jump is a one-frame delayed lerp
        if (_jumpV)
        {
            _scrollRect.verticalNormalizedPosition = targetV;
            ManualUpdateCoverPosition();
            _jumpV = false;
        }
    }

    /// <summary>
    /// Returns the index of the closest entry. Ties keep the earlier index because the comparison
    /// is strict, and a null or empty array gives 0. Example: f = 0.3 against 0, 0.5, 1 gives
    /// distances 0.3, 0.2 and 0.7, so the result is index 1.
    /// </summary>
    protected int FindNearest( float f, float[] array )
    {
        if (array == null)
        {
            return 0;
        }

        float distance = Mathf.Infinity;
        int output = 0;
        for ( int index = 0; index < array.Length; index++ )
        {
            if ( Mathf.Abs( array[index] - f ) < distance )
            {
                distance = Mathf.Abs( array[index] - f );
                output = index;
            }
        }
        return output;
    }

    public virtual void OnDragEnd()
    {
        int nearest = FindNearest( _scrollRect.verticalNormalizedPosition, _points );
        int target = _points.Length - nearest - 1;        
        // This is computed before selected is overwritten, so listeners learn whether the drag
        // picked a different option.
        bool selectionChanged = !( selected == target );

        targetV = _points[nearest];
        selected = target;
        _lerpV = true;
        ManualUpdateCoverPosition();

        if(OnSelectionMade != null)
        {
            OnSelectionMade(selectionChanged);
        }
    }

    public virtual void OnDrag()
    {
        // Easing stops so the scroll view follows the drag, while the cover text keeps tracking
        // the nearest stop.
        _lerpV = false;
        ManualUpdateCoverPosition();
    }

    public virtual void ManualUpdateCoverPosition()
    {
        if(_points != null && _options != null && _options.Length > 0)
        {
            int nearest = FindNearest( _scrollRect.verticalNormalizedPosition, _points );
            int target = _points.Length - nearest - 1;
            // The reversed index picks both the option label and the content child, so the content
            // children must be in option order.
            UpdateCoverPosition( target, _prefix + _options[target] );     
        }
    }

    protected virtual void UpdateCoverPosition( int target, string text )
    {
        if ( text != null )
        {
            _selectorText.text = text;
        }
        
        if(target > -1)
        {
            // Moves the overlay to the world position of the matching content child.
            _selectorOverlay.transform.position = _scrollRect.content.transform.GetChild( target ).position;
        }

        
    }
}

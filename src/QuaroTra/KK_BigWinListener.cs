/*
 * Shows the slot game's big-win celebrations when the big-win manager raises a request. Each word
 * of the request's message, and then the amount won, is spawned as a presentation object and
 * parented under the chosen big-win object. The handler also picks a sound and schedules particle
 * emitters by stage. A coroutine waits out the stage's duration, or an earlier dismissal, before
 * hiding everything and invoking the request's callback. ForceBigWin builds such a request
 * directly, and the click handler reaches DismissWinAnimation through the static _instance.
 */
using UnityEngine;
using System.Collections;
using LordeLix.IGCommon_2_48;

namespace LordeLix.QuaroTra
{
public class KK_BigWinListener : MonoBehaviour
{
    /// <summary>
    /// Seconds after the win starts before the stage's emitters are switched on.
    /// </summary>
    private const float PARTICLE_DELAY_MEDIUM = 1.24f;
    private const float PARTICLE_DELAY_LARGE = 1.083f;
    private const float PARTICLE_DELAY_JACKPOT = 0.5f;

    [SerializeField]
    protected float _lineSpacing = 0.5f;
    [SerializeField]
    private GameObject[] _bigWins;
    /// <summary>
    /// Per-word factor for how far the amount label drops below a message of more than two words.
    /// </summary>
    internal const float SPACING_SCALAR_MODIFIER = 0.08f;
    internal const float ANY_SMALL_WIN_TIME = 2f;
    internal const float MEDIUM_LARGE_WIN_TIME = 5f;
    internal const float JACKPOT_WIN_TIME = 8f;
    internal const int SPACING_SCALAR_TWO = 2;
    internal const int SPACING_SCALAR_THREE = 3;
    internal const int SPACING_SCALAR_FOUR = 4;
    /// <summary>
    /// Index of the stage whose sound last played, or -1 for none.
    /// </summary>
    private int _lastBigWinSFXPlayed = -1;
    [SerializeField]
    protected KK_FreeSpinChanges _freeSpinChanges;
    [SerializeField]
    private KK_BigWin_PresentationMessage _presentationObject;
    [SerializeField]
    private KK_ObjectPooledParticles[] _pooledParticles;
    [SerializeField]
    protected AudioClip _anySFX;
    [SerializeField]
    protected AudioClip _anyFreeSFX;
    [SerializeField]
    protected AudioClip _smallSFX;
    [SerializeField]
    protected AudioClip _smallFreeSFX;
    [SerializeField]
    protected AudioClip _medSFX;
    [SerializeField]
    protected AudioClip _medFreeSFX;
    [SerializeField]
    protected AudioClip _largeSFX;
    [SerializeField]
    protected AudioClip _largeFreeSFX;
    [SerializeField]
    protected AudioClip _jackpotSFX;

    private int _currentBigWin;
    private bool _isBigWinActive;
    private bool _canDismissCurrentBigWin;
    private IGB_BigWinsManager _bigWinManager;
    private KK_BigWin_PresentationMessage _presentationInstance;
    private Coroutine _particleDelayRoutine;
    private AudioClip _bigWinSound;

    internal static KK_BigWinListener _instance;

    protected void Awake()
    {
        _instance = this;

        _bigWinManager = IGB_BigWinsManager.instance;
        _isBigWinActive = false;

        // Removing before adding keeps a single subscription even if Awake runs more than once.
        IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
        IGB_BigWinsManager.RequestPlayBigWin += HandleRequestPlayBigWin;
    }

    protected void OnDestroy()
    {
        IGB_BigWinsManager.RequestPlayBigWin -= HandleRequestPlayBigWin;
    }

    /// <summary>
    /// evt.animation indexes _bigWins directly, so it must be within that array.
    /// </summary>
    protected void HandleRequestPlayBigWin(object sender, IG_Event_RequestPlayBigWin evt)
    {
        _currentBigWin = evt.animation;
        _canDismissCurrentBigWin = evt.dismissable;
        _bigWins[_currentBigWin].SetActive(true);

        string[] splitMessages = evt.message.Split(' ');
        float messageOffset = 0f;

        for (int i = 0; i < splitMessages.Length; i++)
        {
            _presentationInstance = Instantiate(_presentationObject, _bigWins[_currentBigWin].transform.position, Quaternion.identity);

            // Messages of more than two words are laid out in pairs. Even-indexed words sit left
            // of centre and odd-indexed words sit right, each offset by (length + 1) * 0.1. A lone
            // last word of an odd count is centred. Example with "A BB CCC": x values are -0.2,
            // 0.3 and 0. The first two share a row, and the third is _lineSpacing / 3 lower,
            // because the offset grows after each odd index. z counts down from Length + 1 (4, 3,
            // 2). The entry delay is _lineSpacing / 2 for animations 1 and 2; otherwise it is i /
            // duration, so the words stagger.
            if (splitMessages.Length > 2)
            {
                _presentationInstance.PresentMessage(new Vector3(i == splitMessages.Length - 1 && splitMessages.Length % 2 == 1 ? 0f : (i % 2 == 0 ? -1 : 1) * (splitMessages[i].Length + 1) * 0.1f,
																	_presentationInstance.transform.position.y + _lineSpacing / SPACING_SCALAR_THREE - messageOffset,
																	splitMessages.Length + 1 - i),
								  AnimationToDuration(_currentBigWin),
								  _currentBigWin == 1 || _currentBigWin == 2 ? _lineSpacing / SPACING_SCALAR_TWO : (float)i / AnimationToDuration(_currentBigWin),
																	splitMessages[i].ToUpper());

                if (i % 2 == 1)
                {
                    messageOffset += _lineSpacing / SPACING_SCALAR_THREE;
                }
            }
            else
            {
                // One or two words are centred and stacked, each _lineSpacing / 3 below the
                // previous one.
                _presentationInstance.PresentMessage(new Vector3(0f,
																	_presentationInstance.transform.position.y + _lineSpacing / SPACING_SCALAR_THREE - (_lineSpacing / SPACING_SCALAR_THREE) * i,
																	splitMessages.Length + 1 - i),
								  AnimationToDuration(_currentBigWin),
								  _currentBigWin == 1 || _currentBigWin == 2 ? _lineSpacing / SPACING_SCALAR_TWO : (float)i / AnimationToDuration(_currentBigWin),
																		splitMessages[i].ToUpper());
            }

            _presentationInstance.transform.SetParent(_bigWins[_currentBigWin].transform);
        }

        // The amount label goes below the words. Its drop is _lineSpacing / 3 plus, for animation
        // 0, another _lineSpacing / 3, or, for more than two words, count * 0.08 * _lineSpacing.
        // Example: _lineSpacing 0.5, three words, animation 3: 0.167 + 0.12 = 0.287. Its delay is
        // word count / duration, so it follows the words, except for animations 1 and 2, where it
        // is zero.
        _presentationInstance = Instantiate(_presentationObject, _bigWins[_currentBigWin].transform.position, Quaternion.identity);
        _presentationInstance.PresentMessage(new Vector3(0, _presentationInstance.transform.position.y - ((_lineSpacing / 3) + (_currentBigWin == 0 ? _lineSpacing / SPACING_SCALAR_THREE : (splitMessages.Length > 2 ? splitMessages.Length * SPACING_SCALAR_MODIFIER * _lineSpacing : 0f))), _presentationInstance.transform.position.z),
												AnimationToDuration(_currentBigWin),
												_currentBigWin == 1 || _currentBigWin == 2 ? 0f : splitMessages.Length / (float)AnimationToDuration(_currentBigWin),
												evt.amountWon);
        _presentationInstance.transform.SetParent(_bigWins[_currentBigWin].transform);

        bool interuptMusic = false;

        // Cancels a pending emitter start from an earlier win so it cannot fire during this one.
        if (_particleDelayRoutine != null)
        {
            StopCoroutine(_particleDelayRoutine);
        }

        // The jackpot ducks the music and starts three emitters, large starts two, medium starts
        // one, and small or other stages start none. For the non-jackpot stages,
        // GetPlayFreeSpinBigWins selects the free-spin variant of the sound.
        switch (_currentBigWin)
        {
            case (int)BigWinStage.JACKPOT_WIN:
                _bigWinSound = _jackpotSFX;
                _particleDelayRoutine = StartCoroutine(DelayParticles(PARTICLE_DELAY_JACKPOT, 3));
                interuptMusic = true;
                break;
            case (int)BigWinStage.SMALL_WIN:
                _bigWinSound = _freeSpinChanges.GetPlayFreeSpinBigWins() ? _smallFreeSFX : _smallSFX;
                break;
            case (int)BigWinStage.MEDIUM_WIN:
                _bigWinSound = _freeSpinChanges.GetPlayFreeSpinBigWins() ? _medFreeSFX : _medSFX;
                _particleDelayRoutine = StartCoroutine(DelayParticles(PARTICLE_DELAY_MEDIUM, 1));
                break;
            case (int)BigWinStage.LARGE_WIN:
                _bigWinSound = _freeSpinChanges.GetPlayFreeSpinBigWins() ? _largeFreeSFX : _largeSFX;
                _particleDelayRoutine = StartCoroutine(DelayParticles(PARTICLE_DELAY_LARGE, 2));
                break;
            default:
                _bigWinSound = _freeSpinChanges.GetPlayFreeSpinBigWins() ? _anyFreeSFX : _anySFX;
                break;
        }

        if (interuptMusic)
        {
            IGB_SoundManager.DuckAndPlaySFX(_bigWinSound);
        }
        else
        {
            IGB_SoundManager.PlaySFX(_bigWinSound);
        }

        _lastBigWinSFXPlayed = _currentBigWin;

        // The callback runs only after WaitForAnimation finishes, whether by timeout or by
        // dismissal.
        IG_MainGame.RemoteStartCoroutine(WaitForAnimation(_currentBigWin, AnimationToDuration(_currentBigWin), evt.callback));
    }

    /// <summary>
    /// Switches on the first emitterCount pooled emitters, so _pooledParticles needs at least three
    /// entries for the jackpot.
    /// </summary>
    IEnumerator DelayParticles(float delay = 0, int emitterCount = 0)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < emitterCount; i++)
        {
            _pooledParticles[i].gameObject.SetActive(true);
            _pooledParticles[i].StartParticles();
        }
    }

    /// <summary>
    /// Ends at Time.time + duration, or earlier once _isBigWinActive is cleared. Either way, it
    /// hides the big win and its particles before invoking the callback.
    /// </summary>
    protected IEnumerator WaitForAnimation(int bigWinIndex, float duration, System.Action callback = null)
    {
        _isBigWinActive = true;
        float endTime = Time.time + duration;

        yield return new WaitWhile(() => Time.time < endTime && _isBigWinActive);

        EndWinAnimation(bigWinIndex);

        if (callback != null)
        {
            callback();
        }

        _isBigWinActive = false;
    }

    /// <summary>
    /// Does nothing for non-dismissable requests. Otherwise it stops the sound and clears the
    /// active flag, so the waiting coroutine ends on its next check and finishes cleanup and the
    /// callback. It also cancels any pending emitter start and hides the emitters at once.
    /// </summary>
    internal void DismissWinAnimation()
    {
        if (_canDismissCurrentBigWin)
        {
            IGB_SoundManager.StopSFX(_bigWinSound);
            _isBigWinActive = false;

            if (_lastBigWinSFXPlayed != -1)
            {
                _lastBigWinSFXPlayed = -1;
            }

            if (_particleDelayRoutine != null)
            {
                StopCoroutine(_particleDelayRoutine);
            }

            for (int i = 0; i < _pooledParticles.Length; i++)
            {
                _pooledParticles[i].gameObject.SetActive(false);
            }
        }
    }

    void EndWinAnimation(int bigWinIndex)
    {
        _bigWins[bigWinIndex].SetActive(false);

        for (int i = 0; i < _pooledParticles.Length; i++)
        {
            _pooledParticles[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Default callback for ForceBigWin. It leaves the big-win state and resumes a paused autospin
    /// with the last total win, unless the paytable, exit screen or in-game UI is current.
    /// </summary>
    protected virtual void OnBigWinDismissed()
    {
        IG_MainGame.DeactivateState(GameState.BIG_WIN_ANIMATION);

        if (IG_MainGame.GetCurrentState() != GameState.PAYTABLE &&
            IG_MainGame.GetCurrentState() != GameState.EXIT_GAME &&
            IG_MainGame.GetCurrentState() != GameState.IN_GAME_UI)
        {
            if (IG_AutospinManager.AutospinActive && IG_AutospinManager.AutospinPaused)
            {
                IG_AutospinManager.ResumeAutospin(IG_LastWinData.totalWin);
            }
        }
    }

    /// <summary>
    /// Builds a request from the manager's descriptor for winState. Without a callback,
    /// OnBigWinDismissed is used and the descriptor is sent unchanged. With a caller's callback, a
    /// copy marked non-dismissable is sent, so the presentation always runs its full duration
    /// before that callback.
    /// </summary>
    internal static void ForceBigWin(BigWinStage winState, int amountWon = 1337, System.Action callback = null)
    {
        var desc = IGB_BigWinsManager.instance.GetDescriptor((int)winState);

        if (callback == null)
        {
            callback = _instance.OnBigWinDismissed;
        }
        else
        {
            desc = new IG_BigWinDescriptor(){
                animation = desc.animation,
                dismissable = false,
                id = desc.id,
                message = desc.message,
                stage = desc.stage,
                threshold = desc.threshold,
            };
        }

        IGB_BigWinsManager.instance.RequestTriggerBigWinMessage(desc, amountWon, callback);
    }

    /// <summary>
    /// Jackpot lasts 8 seconds, medium and large 5, and every other stage 2. The same value becomes
    /// each message's duration, whose movement phases last a quarter of it.
    /// </summary>
    protected float AnimationToDuration(int animationID)
    {
        switch (animationID)
        {
            case (int)BigWinStage.JACKPOT_WIN:
                return JACKPOT_WIN_TIME;
            case (int)BigWinStage.MEDIUM_WIN:
            case (int)BigWinStage.LARGE_WIN:
                return MEDIUM_LARGE_WIN_TIME;
            default:
                return ANY_SMALL_WIN_TIME;
        }
    }
}}

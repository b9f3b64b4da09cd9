using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Audio;
using System.Linq;

namespace LordeLix.IGCommon_2_48
{ 
	/// <summary>
	/// Sound manager executes the playback and control of all audio in the game. All sounds are managed using the mixer groups specified in the prefab.
	/// </summary>
	public class IGB_SoundManager : MonoBehaviour 
	{
		/// <summary>
		/// The master mixer, this contains the master volume along with (possibly) additional channels.
		/// </summary>
		[Header("Mixer Setup")]
		[SerializeField]
		[Space(12f)]
		protected AudioMixerGroup _masterChannel;
		/// <summary>
		/// The global music mixer, almost deprecated, use only if you require all music to go through a certain mixing group all the time. This mixing group is only used if no other mixer state controls are used.
		/// </summary>
		[SerializeField]
		protected AudioMixerGroup _globalMusicMixerGroup;
		/// <summary>
		/// The global mixer SFX group. This is the group that other sounds will end up in by default if no mixer state controls are active.
		/// </summary>
		[SerializeField]
		protected AudioMixerGroup _globalSFXMixerGroup;
		protected GameState _activeGameState;
		/// <summary>
		/// The ducking mixing group. This should control All available channels and is used for forced-duck sounds in base game sound events.
		/// </summary>
		[SerializeField]
		protected AudioMixerGroup _duckingMixingGroup;
		/// <summary>
		/// Playing the theme when its state is different to its current.
		/// </summary>
		[Header("DEBUG ONLY")]
		[Header("--------------------------------------------------------------------------------")]
		public bool _playOnStateChange;

		[Header("--------------------------------------------------------------------------------")]
		[SerializeField]
		protected List<MixedAudioClip> _audioClips;
		[SerializeField]
		protected Dictionary<AudioClip,MixedAudioClip> _audioClipDictionary;
		[SerializeField]
		protected Dictionary<string,MixedAudioClip> _audioClipNameDictionary;
		[SerializeField]
		protected bool _automaticMixerGrouping = true;
		/// <summary>
		/// The music mixer library. This library contains all of the MixerStates in use in the project.
		/// </summary>
		[SerializeField]
		protected List<AudioMixerState> _mixerStates = new List<AudioMixerState>();
		/// <summary>
		/// The on mute changed event. This event/ delegate is triggered when someone attempts to change the mute status of the game. It is invoked before any muting is activated.
		/// </summary>
		[SerializeField]
		protected IG_SerializableUnityEvents OnMuteChanged;

		/// <summary>
		/// The on beat trigger. This event is triggered each time a beat occurs (see the mixer state to determine how it is set up).
		/// </summary>
		public UnityEvent OnBeatTrigger;
		/// <summary>
		/// The on bar trigger. This event is triggered each time a "bar" occurs (can be set via beatsPerEvent in the mixer state).
		/// </summary>
		public UnityEvent OnBarTrigger;
		protected float _lastBeatTriggerTime;
		protected float _lastBarTriggerTime;
		protected float _nextBeatTriggerTime;
		protected float _nextBarTriggerTime;
		/// <summary>
		/// These lists are static, so they are shared by every instance and survive scene loads.
		/// </summary>
		protected static List<AudioClip> _playingSFXs = new List<AudioClip>();
		protected static List<AudioSource> _playingSources = new List<AudioSource>();
		protected static float _eventTimingLeniency = 0.01f;
		/// <summary>
		/// This can be set to ensure that at a global level all music is able to play regardless of whether or not the music theme is playing.
		/// </summary>
		public bool _themePlaying = true;
		public bool _usePagedList = true;
		
		
		protected AudioMixerGroup _activeSFXGroup 
		{ get 
			{
				if (AudioMixerState._currentMixerState == null)
				{
					return _globalSFXMixerGroup;
				}
				else
				{
					return AudioMixerState._currentMixerState.SFXMixerGroup;
				}
			}
		}
		/// <summary>
		/// returns the mixer state if there is one active.
		/// </summary>
		/// <value>The current mixer state.</value>
		protected static AudioMixerState _currentMixerState { get { return AudioMixerState._currentMixerState; } }
		public static AudioMixerState currentMixerState { get { return AudioMixerState._currentMixerState; } }

		public static IGB_SoundManager instance = null;

		#region Initialisation functions:

		protected virtual void Awake()
		{
			//static instance of this to make testing easy and quick
			if (instance != null && instance != this) {
				// Only this component is destroyed, not its GameObject.
				DestroyImmediate (this);
				Debug.LogError ("There were two SoundManagers running in the scene- Please ensure only one SoundManager exists.");
			} else {
				// The static current state outlives scene loads and is cleared so a stale state is
				// not used.
				AudioMixerState._currentMixerState = null;
				InitialiseSFXDictionary ();
				instance = this;
				// Unsubscribing first keeps the handler attached once even if Awake runs again.
				IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
				IG_MainGame.CurrentStateHasChanged += HandleCurrentStateHasChanged;
				UpdateMuteStatus ();

			}
		}

		protected virtual void HandleCurrentStateHasChanged (object sender, IG_Event_CurrentStateChangedEventArgs e)
		{
			// Only the first mixer state matching the new game state is used. For MINI_GAME the
			// MiniGameNumber must match too. _activeGameState changes only on a match. Re-entering
			// the same state, or moving between two mini games, does not restart the theme.
			AudioMixerState foundMixerState = null;
			for (int i = 0; i < _mixerStates.Count; i++) {
				if (_playOnStateChange) {
					if (_mixerStates [i].ActiveGameState == e.CurrentState && _activeGameState != e.CurrentState) {
						if (e.CurrentState == GameState.MINI_GAME) {
							if (e.MiniGameNumber == _mixerStates [i].MiniGameNumber) {

								foundMixerState = _mixerStates [i];
								_activeGameState = e.CurrentState;
								break;
							}
						} else {
								
							foundMixerState = _mixerStates [i];
							_activeGameState = e.CurrentState;
							break;
						}
					}
				}
			}
			if (foundMixerState != null) {
				StartMixerSnapshot (foundMixerState, false);
			}
		}
		#endregion
		#region private Functions:
		public static void StartTheme(string name)
		{
			StartMixerSnapshot (name);
		}
		public static void StopTheme()
		{
			if (_currentMixerState != null) {
				_currentMixerState.Stop (0);
			}
			// Clearing this lets the next StartMixerSnapshot replay even the state that was
			// current.
			instance._themePlaying = false;
		}

		/// <summary>
		/// Starts the mixer snapshot indicated by the name.
		/// </summary>
		public static void StartMixerSnapshot(string name, bool noFade = false)
		{
			// Every state with this name is started, not only the first.
			for (int i = 0; i < instance._mixerStates.Count; i++) {
				if (instance._mixerStates [i] !=null && instance._mixerStates [i].Name == name) {
					StartMixerSnapshot (instance._mixerStates [i], noFade);
				}
			}
		}


		public static void StartMixerSnapshot(AudioMixerState snapshot, bool noFade = false)
		{
			if (_currentMixerState != null) {
				// The same state is restarted only after StopTheme has cleared _themePlaying. The
				// outgoing state stops over the incoming state's Crossfade.
				if (_currentMixerState != snapshot || instance._themePlaying == false) {
					_currentMixerState.Stop (noFade ? 0 : snapshot.Crossfade);
				}

			}
			//start the new snapshot- this is "global" to all players (so will affect all AudioSources)
			if (_currentMixerState != snapshot || instance._themePlaying == false) {
				snapshot.Play (noFade);
			}
			instance._themePlaying = true;

		}

		public static void StartMixerSnapshot(AudioMixerSnapshot snapshot, bool noFade = false)
		{
			bool found = false;
			for(int i = 0 ; i < instance._mixerStates.Count; i++)
			{
				if(instance._mixerStates[i].Snapshot == snapshot)
				{
					StartMixerSnapshot(instance._mixerStates[i], noFade);
					found = true;
					break;
				}
			}
			if (!found) {
				Debug.LogError ("You've tried to start a mixer snapshot that has not been set up. Ensure your snapshots are all configured: ");
			}
		}
		/// <summary>
		/// Gets the global music mixer group.
		/// </summary>
		/// <returns>The global music mixer group.</returns>
		public static AudioMixerGroup GetGlobalMusicMixerGroup()
		{
			return instance._globalMusicMixerGroup;
		}
	



		/// <summary>
		/// Gets the global mixer SFX group.
		/// </summary>
		/// <returns>The global mixer SFX group.</returns>
		public static AudioMixerGroup GetGlobalSFXMixerGroup

		()
		{
			return instance._globalSFXMixerGroup;
		}
		/// <summary>
		/// Adds new mixer state. This can be set up in the sound manager if preferred.
		/// </summary>
		public static void AddNewMixerstate()
		{
			AudioMixerState newState = new AudioMixerState ();
			newState.volume = 1;
			instance._mixerStates.Add (newState);
		}
		/// <summary>
		/// Removes the mixer state at the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		public static void RemoveMixerState(int index)
		{
			instance._mixerStates.RemoveAt (index);
		}
		/// <summary>
		/// Plays the SFX.
		/// </summary>
		/// <returns>The SFX.</returns>
		/// <param name="clip">Sound Effect.</param>
		/// <param name="delay">Delay.</param>
		/// <param name="customDuration">Custom duration.</param>
		/// <param name="mixerGroup">Mixer group.</param>
		public static AudioSource PlaySFX(AudioClip clip, float delay = 0, float customDuration = -1, AudioMixerGroup mixerGroup = null)
		{

			if (clip != null) {
				MixedAudioClip mixedClip = GetMixedAudioClip (clip);
				if (mixedClip == null) {
					Debug.LogError ("Audioclip '"+clip.name+"' Has not been added to the Sound Manager. Please do this so that the sound engineer can mix this sound correctly.");
					return null;
				}

				return instance._PlaySFX (mixedClip,1,delay, customDuration, mixerGroup);
			}
			return null;
		}
		/// <summary>
		/// Plays the SFX.
		/// </summary>
		/// <returns>The SFX.</returns>
		/// <param name="name">Name.</param>
		/// <param name="delay">Delay.</param>
		/// <param name="customDuration">Custom duration.</param>
		/// <param name="mixerGroup">Mixer group.</param>
		public static AudioSource PlaySFX(string name, float delay = 0, float customDuration = -1, AudioMixerGroup mixerGroup = null)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (name);
			return instance._PlaySFX (mixedClip,1,delay, customDuration, mixerGroup);
		}


	

		/// <summary>
		/// Plays the SFX.
		/// </summary>
		/// <returns>The SFX.</returns>
		/// <param name="mixedAudioClip">Mixed audio clip.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="delay">Delay.</param>
		/// <param name="customDuration">Custom duration.</param>
		/// <param name="mixerGroup">Mixer group.</param>
		protected AudioSource _PlaySFX(MixedAudioClip mixedAudioClip, float volume, float delay, float customDuration, AudioMixerGroup mixerGroup = null)
		{
			if (mixedAudioClip == null) {
				Debug.LogError ("Attempted to play null MixedAudioClip.");
				return null;
			}
			// Negative delays, such as the -1 passed by DuckAndPlaySFX, become 0 before the clip's
			// own Delay is added.
			if (delay < 0) {
				delay = 0;
			}
			int priority = 20;
			if (volume < 1) {
				Debug.LogWarning ("PlaySFX no longer uses the volume parameter- This will be defined by your sound engineer.");
			}
			if (mixedAudioClip != null) {
				// The public overloads always pass 1, so the clip's mixed volume is the final
				// volume.
				volume *= mixedAudioClip.volume;
				priority = mixedAudioClip.SFXPriority;
				delay += mixedAudioClip.Delay;
				// Group choice, in order: an explicit mixerGroup always wins. Otherwise automatic
				// grouping sends plain sounds to the active state's SFX group. forceDuck sounds go
				// to the ducking group and globalSound sounds to the global SFX group. With
				// automatic grouping off and neither flag set, the output stays null and Unity
				// routes the source straight to the listener.
				if (mixerGroup == null && _automaticMixerGrouping && !mixedAudioClip.forceDuck && !mixedAudioClip.globalSound) {
					mixerGroup = _activeSFXGroup;
				}
				if (mixedAudioClip.forceDuck && mixerGroup == null) {
					mixerGroup = _duckingMixingGroup;
				}
			
				if(mixedAudioClip.globalSound && mixerGroup == null)
				{
					mixerGroup = _globalSFXMixerGroup;
				}
			}
			//set up the SFX object with appropriate values.
			GameObject sfxObject = new GameObject("SFX - "+mixedAudioClip.clip.name);
			sfxObject.transform.SetParent (instance.transform, false);
			sfxObject.transform.localPosition = Vector3.zero;
			AudioSource src = sfxObject.AddComponent<AudioSource> ();
			src.loop = mixedAudioClip.loop;
			src.clip = mixedAudioClip.clip;
			src.spatialBlend = 0;
			src.volume = volume;
			src.panStereo = mixedAudioClip.pan;
			src.pitch = mixedAudioClip.pitch;
			// Unity priority runs from 0 (most important) to 256. The clip default is 20.
			src.priority = priority;
			src.outputAudioMixerGroup = mixerGroup;
			// Only the newest source is kept on the clip. The name-based IsSFXPlaying,
			// GetSFXPlayTime and StopSFX(MixedAudioClip) see that one instance only. The AudioClip
			// overloads scan every playing source.
			mixedAudioClip.source = src;
			// The curve coroutines count time from this call, delay included, and end once the
			// source is destroyed. The pan curve replaces pan. The pitch and volume curves are
			// multiplied by the clip's base values.
			if (mixedAudioClip.usePanOverTime) {
				StartCoroutine (ProcessPanOverTime (src, mixedAudioClip));
			}
			if (mixedAudioClip.usePitchOverTime) {
				StartCoroutine (ProcessPitchOverTime (src, mixedAudioClip));
			}
			if (mixedAudioClip.useVolumeOverTime) {
				StartCoroutine (ProcessVolumeOverTime (src, mixedAudioClip));
			}
			//play
			if (delay > 0) {
				src.PlayDelayed (delay);
			}
			else {
				src.Play ();
			}
			//add it to the global list of currently playing clips. - so we can track our sounds.
			_playingSFXs.Add (src.clip);
			_playingSources.Add (src);
			//set it to delete automatically (this allows multiples of the same sound to be created)
			if (customDuration > 0) {
				// Removal waits out the delay plus the clip length or custom duration. Looping
				// sources with no custom duration are never removed automatically and need StopSFX
				// or KillSounds.
				StartCoroutine (RemoveAudioSource (src, delay+customDuration));
			}
			else if(src.loop == false) {
				StartCoroutine (RemoveAudioSource (src,delay+src.clip.length));
			}
			return src;

		}

		#endregion
		#region framework functions
		protected virtual IEnumerator ProcessPanOverTime(AudioSource src, MixedAudioClip clip)
		{
			float runTime = 0;
			while (src != null) {
				runTime += Time.deltaTime;
				src.panStereo = clip.panCurve.Evaluate (runTime);
				yield return new WaitForEndOfFrame ();
			}
		}
		protected virtual IEnumerator ProcessPitchOverTime(AudioSource src, MixedAudioClip clip)
		{
			float runTime = 0;
			while (src != null) {
				runTime += Time.deltaTime;
				src.pitch = clip.pitchCurve.Evaluate (runTime)*clip.pitch;
				yield return new WaitForFixedUpdate ();
			}
		}
		protected virtual IEnumerator ProcessVolumeOverTime(AudioSource src, MixedAudioClip clip)
		{
			float runTime = 0;
			float vol = src.volume;
			float lastVol = -1;
			while (src != null) {
				runTime += Time.deltaTime;
				vol = clip.volumeCurve.Evaluate (runTime)*clip.volume;
				if (lastVol != vol) {
					lastVol = vol;
					src.volume = vol;
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		/// <summary>
		/// Fades out an audio source before removing it- used if a sound has been tagged with a fade.
		/// </summary>
		/// <returns>The out sound.</returns>
		/// <param name="src">source.</param>
		/// <param name="fadeLength">Fade length in seconds.</param>
		protected virtual IEnumerator FadeOutSound (AudioSource src, float fadeLength)
		{
			float runTime = 0;
			float startVol = src.volume;

			while(src != null && runTime < 1)
			{
				// runTime is normalised to 0..1 across the fade. For example, a 0.5 s fade at 60
				// fps adds about 0.033 per frame and takes about 30 frames.
				runTime +=  (Time.deltaTime/fadeLength);
				src.volume = Mathf.Lerp (startVol,0,runTime);
				yield return new WaitForEndOfFrame ();
			}
			StopAudioSource (src);
		}
		#endregion

		#region Sound Effect Public Methods and Members
		/// <summary>
		/// plays the SFX and forces it to play on the ducking mixer group, ignoring any user generated settings.
		/// </summary>
		/// <returns>The and play SFX.</returns>
		/// <param name="clip">Clip.</param>
		public static AudioSource DuckAndPlaySFX(AudioClip clip)
		{
			return PlaySFX (clip,-1,-1, instance._duckingMixingGroup);
		}
		/// <summary>
		/// plays the SFX and forces it to play on the ducking mixer group, ignoring any user generated settings.
		/// </summary>
		/// <returns>The and play SFX.</returns>
		/// <param name="name">Name.</param>
		public static AudioSource DuckAndPlaySFX(string name)
		{
			
			return PlaySFX (name,-1,-1, instance._duckingMixingGroup);
		}
		/// <summary>
		/// Determines whether this instance is SFX playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is SFX playing; otherwise, <c>false</c>.</returns>
		/// <param name="clip">Clip.</param>
		public static bool IsSFXPlaying(AudioClip clip)
		{
			for (int i = 0; i < _playingSources.Count; i++) {
				if (_playingSources [i] != null && _playingSources[i].clip == clip && _playingSources[i].isPlaying) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Determines whether this instance is SFX playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is SFX playing; otherwise, <c>false</c>.</returns>
		/// <param name="clip">Clip.</param>
		public static bool IsSFXPlaying(MixedAudioClip clip)
		{
			return IsSFXPlaying (clip.clip);
		}
		/// <summary>
		/// Determines whether this instance is SFX playing.
		/// </summary>
		/// <returns><c>true</c> if this instance is SFX playing; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		public static bool IsSFXPlaying(string name)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (name);
			// This reports only the most recently started instance of the clip.
			if (mixedClip != null && mixedClip.source != null) {
				return mixedClip.source.isPlaying;
			}
			return false;
		}

		/// <summary>
		/// Gets the SFX play time.
		/// </summary>
		/// <returns>The SFX play time.</returns>
		/// <param name="clip">Clip.</param>
		public static float GetSFXPlayTime(AudioClip clip)
		{
			// float.MaxValue means no matching source is playing. Otherwise the smallest time, the
			// most recently started instance, is returned.
			float audioTime = float.MaxValue;
			for (int i = 0; i < _playingSources.Count; i++) {
				if (_playingSources [i] != null && _playingSources[i].clip == clip && _playingSources[i].isPlaying) {
					if (_playingSources [i].time < audioTime || audioTime < 0) {
						audioTime = _playingSources [i].time;
					}
				}
			}
			return audioTime;
		}
		/// <summary>
		/// Gets the SFX play time.
		/// </summary>
		/// <returns>The SFX play time.</returns>
		/// <param name="name">Name.</param>
		public static float GetSFXPlayTime(string name)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (name);
			if (mixedClip != null && mixedClip.source != null && mixedClip.source.isPlaying) {
				return mixedClip.source.time;
			}
			return float.MaxValue;
		}

		protected static IEnumerator RemoveAudioSource(AudioSource source, float customDuration = -1)
		{
			AudioClip clip = source.clip;
			yield return new WaitForEndOfFrame ();
			if(customDuration > 0)
			{
				yield return new WaitForSeconds (customDuration);
			}
			else
			{
				yield return new WaitForSeconds (clip.length+Time.deltaTime);
			}
			StopSFX (source);
		}

		public static void StopSFX(AudioSource source)
		{
			StopAudioSource (source);

		}
		public static void StopSFX(MixedAudioClip clip)
		{
			if (clip != null) {
				if (clip.fadeOutTime > 0) {
					// The fade acts on the clip's newest source only. Earlier instances keep
					// playing.
					instance.StartCoroutine (instance.FadeOutSound (clip.source, clip.fadeOutTime));
				} else {
					StopSFX (clip.source);
				}
			}
		}
		public static void StopSFX(string name)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (name);
			if (mixedClip != null) {
				StopSFX (mixedClip);
			}
		}
		public static void StopSFX(AudioClip audioClip)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (audioClip);
			if (mixedClip != null) {
				for (int i = _playingSources.Count - 1; i >= 0; i--) {
					if (_playingSources [i] != null && _playingSources [i].clip == audioClip) {
						if (mixedClip.fadeOutTime > 0) {
							instance.StartCoroutine (instance.FadeOutSound (_playingSources [i], mixedClip.fadeOutTime));
						} else {
							StopSFX (_playingSources [i]);
						}
					}
				}
			}
		}

		protected static void StopAudioSource(AudioSource source)
		{
			if (source != null) {
				// List.Remove drops one matching entry only, so other instances of the same clip
				// stay tracked.
				_playingSFXs.Remove (source.clip);
				_playingSources.Remove (source);
				source.Stop ();
				Destroy (source.gameObject);
				source = null;
			}
		}


		/// <summary>
		/// Kills all sounds using a specified audio clip.
		/// </summary>
		/// <param name="clip">Clip.</param>
		public static void KillSounds(AudioClip clip)
		{
			//loop through our playing clips and stop the matching ones.
			for (int i = _playingSources.Count - 1; i >= 0; i--) {
				// The loop runs from the end because StopSFX removes the source from
				// _playingSources during iteration.
				if ( _playingSources [i] != null && _playingSources [i].clip == clip ) {
					StopSFX (_playingSources [i]);
				}
			}
		}

		/// <summary>
		/// Kills all sounds using a specified audio clip.
		/// </summary>
		/// <param name="name">Name.</param>
		public static void KillSounds(string name)
		{
			MixedAudioClip mixedClip = GetMixedAudioClip (name);
			if(mixedClip != null)
			{
				KillSounds (mixedClip.clip);
			}
		}
		/// <summary>
		/// Gets the mixed audio clip.
		/// </summary>
		/// <returns>The mixed audio clip.</returns>
		/// <param name="clip">Clip associated with the mixed audio clip in the asset library.</param>
		public static MixedAudioClip GetMixedAudioClip(AudioClip clip)
		{
			return instance._audioClipDictionary.ContainsKey (clip) ? instance._audioClipDictionary [clip] : null;
		}
		/// <summary>
		/// Gets the mixed audio clip.
		/// </summary>
		/// <returns>The mixed audio clip.</returns>
		/// <param name="name">Name of the MAC in the asset libray.</param>
		public static MixedAudioClip GetMixedAudioClip(string name)
		{
			return instance._audioClipNameDictionary.ContainsKey (name) ? instance._audioClipNameDictionary [name] : null;
		}
		public static void RemoveClip(int index)
		{
			instance._audioClips.RemoveAt (index);
			instance.InitialiseSFXDictionary ();
		}
		public static void RemoveClip(MixedAudioClip clip)
		{
			instance._audioClips.Remove (clip);
			instance.InitialiseSFXDictionary ();
		}
		public static void AddAudioClip(MixedAudioClip clip)
		{
			instance._audioClips.Add (clip);
			instance.InitialiseSFXDictionary ();
		}
		public static bool IsClipInDictionary(AudioClip clip)
		{
			if(instance._audioClipDictionary.ContainsKey(clip) && instance._audioClipNameDictionary.ContainsKey(clip.name))
			{
				return true;
			}
			return false;
		}
		#endregion
		#region Public non static functions
		/// <summary>
		/// Moves the mixer to the snapshot over the current mixer state's crossfade, leaving the playing theme as it is.
		/// </summary>
		public void TransitionSnapshot(AudioMixerSnapshot snapshot)
		{
			snapshot.TransitionTo (_currentMixerState != null ? _currentMixerState.Crossfade : 0);
		}
		/// <summary>
		/// Plays the named SFX from silence and fades it up to its mixed volume over fadeLength seconds.
		/// </summary>
		public void StartAndFadeInSFX(string name, float fadeLength)
		{
			AudioSource src = PlaySFX (name);
			if (src != null) {
				StartCoroutine (FadeInSound (src, fadeLength));
			}
		}
		protected virtual IEnumerator FadeInSound (AudioSource src, float fadeLength)
		{
			float runTime = 0;
			float endVol = src.volume;
			src.volume = 0;
			while(src != null && runTime < 1)
			{
				runTime += (Time.deltaTime/fadeLength);
				src.volume = Mathf.Lerp (0,endVol,runTime);
				yield return new WaitForEndOfFrame ();
			}
		}
		public void InitialiseSFXDictionary()
		{
			if (_audioClips == null) {
				_audioClips = new List<MixedAudioClip> ();
			}
		
			_audioClipDictionary = new Dictionary<AudioClip, MixedAudioClip> ();
			_audioClipNameDictionary = new Dictionary<string, MixedAudioClip> ();
			bool emptyEntryFound = false;
			for (int i = 0; i < _audioClips.Count; i++) {
				// With duplicate clips or names, the first entry wins the lookup. Entries without
				// a clip are never indexed.
				if (_audioClips [i].clip != null && !_audioClipDictionary.ContainsKey (_audioClips [i].clip)) {
					_audioClipDictionary.Add (_audioClips [i].clip, _audioClips[i]);
				}
				// An empty name defaults to the clip name, so name lookups work without setting
				// one.
				if (_audioClips [i].clip != null && string.IsNullOrEmpty(_audioClips [i].name)) {
					_audioClips [i].name = _audioClips [i].clip.name;
				}
				if (_audioClips [i].clip != null && !_audioClipNameDictionary.ContainsKey (_audioClips [i].name) && !string.IsNullOrEmpty(_audioClips [i].name)) {
					_audioClipNameDictionary.Add (_audioClips [i].name, _audioClips[i]);
				}
				if(_audioClips[i].clip == null)
				{
					emptyEntryFound = true;
				}
			}
			// One clip-less entry is always kept at the list end. Its volume is set to 1 because
			// MixedAudioClip.volume defaults to 0.
			if (!emptyEntryFound) {
				MixedAudioClip empty = new MixedAudioClip ();
				empty.volume = 1f;
				_audioClips.Add (empty);
			}
		}

		protected virtual void Update()
		{
			//find a mix state, in this state find its source and the type of event we're listening for, eof beat, bar etc
			if (_currentMixerState != null && _currentMixerState.source != null && _currentMixerState.source.isPlaying) {
				//get the time for the event we're listening for
				float timeMarker = (60 / _currentMixerState.beatsPerMinute) * _currentMixerState.beatsPerEvent;
				float timePlayed = (Time.realtimeSinceStartup - _currentMixerState.soundStartTime) % timeMarker;					
				//if the played time has wrapped around then we know we're past the divider.
				if (timePlayed < _lastBarTriggerTime) {
					OnBarTrigger.Invoke ();
				}
				// This field holds the bar-period phase from the previous frame.
				// It must be stored every frame so the next frame can spot the wrap.
				_lastBarTriggerTime = timePlayed;

				// The same wrap test is repeated with the one-beat period. _lastBeatTriggerTime
				// holds that beat phase. At most one beat and one bar event fire per frame, so a
				// frame longer than a period drops events.
				timeMarker = (60 / _currentMixerState.beatsPerMinute);
				timePlayed = (Time.realtimeSinceStartup - _currentMixerState.soundStartTime) % timeMarker;	
				if (timePlayed < _lastBeatTriggerTime) {
					OnBeatTrigger.Invoke ();
				}
				_lastBeatTriggerTime = timePlayed;

			}
		}
		#endregion
		#region Public Static Functions
		public static void UpdateMuteStatus()
		{
			instance.OnMuteChanged.Invoke (IG_MainGame.Mute);
			// Listeners run before the volume changes. -80 dB is the Unity mixer's floor. "Volume"
			// must be an exposed parameter on the master mixer.
			instance._masterChannel.audioMixer.SetFloat ("Volume", IG_MainGame.Mute ? -80 : 0);
		}
		#endregion

		#region delegates/ events
		protected virtual void OnDestroy()
		{
			IG_MainGame.CurrentStateHasChanged -= HandleCurrentStateHasChanged;
		}
		#endregion
		/// <summary>
		/// A mixer state is a group of settings which relate to the music and music mixing at a given point in the game.
		/// </summary>
		[System.Serializable]
		public class AudioMixerState
		{
			public static AudioMixerState _currentMixerState;
			public static AudioMixerGroup _activeSFXGroup;

			public string Name;
			public AudioMixerSnapshot Snapshot;
			public AudioMixerGroup SFXMixerGroup;
			public AudioMixerGroup MusicMixerGroup;
			public float Crossfade;
			public bool CrossfadeOutro = true;
			public bool mixerOpen = false;
			public GameState ActiveGameState;
			public int MiniGameNumber;
		
			public AudioClip Intro, Loop,Outro;
			public float beatsPerMinute = 140;
			public float beatsPerEvent = 4;
			//when enabled will attempt to sync outros to the time the loop has played.
			public bool syncToMusic = false;
			public float soundStartTime;
			[HideInInspector]
			public bool triggerOutro = false;
			[HideInInspector]
			public bool kill = false;
			[HideInInspector]
			public float volume = 1f;
			[HideInInspector]
			public GameObject themeObject;
			[HideInInspector]
			public AudioSource source;

		

			public void Init()
			{
				kill = false;
				triggerOutro = false;
			}
			/// <summary>
			/// Triggers the outro.
			/// </summary>
			public void TriggerOutro()
			{
				if (Outro != null) {
					if (syncToMusic) {
						IG_MainGame.RemoteStartCoroutine (TimedTriggerOutro ());
					} else {
						triggerOutro = true;
					}
				}
			}
			/// <summary>
			/// kills the theme music.
			/// </summary>
			public void Kill()
			{
				if (syncToMusic) {
					IG_MainGame.RemoteStartCoroutine (TimedKill());
				} else {
					kill = true;
				}
			}
			protected virtual IEnumerator TimedKill()
			{
				AudioSource lastSource = source;
				if (source != null) {
					if (source.isPlaying) {
						yield return new WaitForSeconds (TimeToNextBeat ());
					}
				}
				// Nothing is flagged if the theme was restarted or another state became current
				// during the wait. This stops a late coroutine from cutting short the newer run.
				if (source == lastSource && _currentMixerState == this) {
					kill = true;
				}
				yield return new WaitForEndOfFrame ();
			}
			protected virtual IEnumerator TimedTriggerOutro()
			{
				AudioSource lastSource = source;
				if (source != null) {
					if (source.isPlaying) {
						yield return new WaitForSeconds (TimeToNextBeat ());
					}
				}
				if (source == lastSource && _currentMixerState == this) {
					triggerOutro = true;
				}
				yield return new WaitForEndOfFrame ();
			}
			/// <summary>
			/// This measures time to the next multiple of beatsPerEvent beats (the bar), not to the
			/// next single beat.
			/// </summary>
			public float TimeToNextBeat()
			{
				float timeMarker = (60 / beatsPerMinute) * beatsPerEvent;
				// The leniency is subtracted before the modulo and added back after. A bar passed
				// less than 0.01 s ago therefore counts as the current one and gives a wait of
				// zero or slightly below, not a whole bar. With a 1.714 s bar, 1.0 s elapsed
				// returns 0.714, and 1.719 s elapsed returns -0.005, which ends a WaitForSeconds
				// at once.
				float timePlayed = (Time.realtimeSinceStartup - soundStartTime - _eventTimingLeniency) % timeMarker;					
				//include a leniency value so a beat that is only just due is not counted twice.
				timePlayed = timePlayed + _eventTimingLeniency;

				return timeMarker - timePlayed;
			}
			public void Play(bool noFade = false)
			{
				IG_MainGame.RemoteStartCoroutine (PlayThemeSounds(noFade));
			}
			/// <summary>
			/// The outgoing state, if it syncs to music and is still playing, is allowed to reach
			/// its next bar before this state takes over the current slot and the snapshot.
			/// </summary>
			protected virtual IEnumerator PlayThemeSounds(bool noFade = false)
			{
				//get out asap if theme is shutting down.
				if (_currentMixerState != null && _currentMixerState.source != null && _currentMixerState.syncToMusic && _currentMixerState.source.isPlaying ) {
					yield return new WaitForSeconds (_currentMixerState.TimeToNextBeat ());
				}
				// Kill and outro flags from a previous run are cleared first, or the new run would
				// stop straight after the intro.
				Init ();
				_currentMixerState = this;
				Snapshot.TransitionTo (noFade ? 0 : Crossfade);
				if (themeObject) {
					// A replay of the same state replaces its previous music object, so only one
					// exists per state.
					Destroy (themeObject);
				}

				themeObject = new GameObject ("MUSIC _ " + Name);
				themeObject.transform.SetParent (IGB_SoundManager.instance.transform);
				themeObject.transform.localPosition = Vector3.zero;
				source = themeObject.AddComponent<AudioSource> ();
				source.volume = volume;

				source.outputAudioMixerGroup = MusicMixerGroup;
				if (Intro != null) {
					source.clip = Intro;
					source.loop = false;
					source.time = 0;
					source.Play ();
					soundStartTime = Time.realtimeSinceStartup;
					//watch until a few ms before the end of the intro before killing it.
					bool soundWillEndNextFrame = false;
					// The intro is stopped when the next frame would pass its end, not when it
					// reports finished, so the loop starts without a frame of silence.
					while (
					    source != null && //get out asap if theme is shutting down.
					    source.isPlaying && 
					    triggerOutro == false &&
					    soundWillEndNextFrame == false 
					) {
						//use a small value to size the end time
						if (source.time + Time.deltaTime >= source.clip.length) {
							soundWillEndNextFrame = true;
						} else {
							yield return new WaitForEndOfFrame ();
						}
					} 
					if (source != null) {
						source.Stop ();
					}
				}
				//if it was killed or triggered to play the outro then dont play the loop.
				if (!triggerOutro && !kill && source != null) {
					//switch to the loop 
					source.clip = Loop;
					source.time = 0;
					source.loop = true;
					if (Intro == null) {
						soundStartTime = Time.realtimeSinceStartup;
					}
					source.Play ();
					while (source.isPlaying && triggerOutro == false && kill == false) {
						yield return new WaitForEndOfFrame ();
					}
					if (source != null) {
						source.Stop ();
					}
				}
			
				//if there is an outro process it now.
				if (Outro != null && !kill && source != null) 
				{
					// With CrossfadeOutro off, the outro moves from this state's MusicMixerGroup
					// to the global music group.
					if (CrossfadeOutro == false) {
						source.outputAudioMixerGroup = IGB_SoundManager.instance._globalMusicMixerGroup;
					}
					source.clip = Outro;
					source.time = 0;
					source.loop = false;
					source.Play ();
					while (source.isPlaying && kill == false) {
						yield return new WaitForEndOfFrame ();
					}
				}

				if (themeObject != null) {
					Destroy (themeObject);
				}
			}
			protected virtual IEnumerator StopThemeSounds(float timeDelay)
			{
				// The outro is requested at once. Only a theme without an outro needs Kill after
				// the delay.
				TriggerOutro ();
				if (syncToMusic) {
					timeDelay += TimeToNextBeat ();
				}
				if (timeDelay > 0) {
					yield return new WaitForSeconds (timeDelay);

				}
				//kill is only required to stop themes with no outro- otherwise the theme should fade away to nothing
				//at the crossfade rate.
				if(Outro == null)
				{ 
					Kill ();
				}
				yield return new WaitForEndOfFrame ();
			}
			public void Stop (float timeDelay)
			{
				IG_MainGame.RemoteStartCoroutine (StopThemeSounds (timeDelay));
			}
		}
			
	}
	[System.Serializable]
	public class IG_SerializableUnityEvents : UnityEvent<bool>
	{
	}

	[System.Serializable]
	public class MixedAudioClip
	{
		[HideInInspector]
		//this is used for ease once the clips has been added to the asset library.
		//making for safer referencing (as not name dependent)
		public string name;
		public AudioClip clip;
		public AudioSource source;
		//when true will ignore any other settings and always duck channels when it's played.
		public bool forceDuck;
		//indifferent from force duck this sets the sound to always play on the global sfx channel
		//regardless of mixer snapshot currently active.
		public bool globalSound;
		public int SFXPriority = 20;
		public float volume;
		public float pitch = 1;
		public bool loop;
		public float pan = 0;
		public AnimationCurve panCurve = new AnimationCurve ();
		//if set to true then available curves will override pitch, pan and volume settings. If left blank all will simply equal 1.
		public bool usePanOverTime = false;
		public bool usePitchOverTime = false;
		public bool useVolumeOverTime = false;
		//if this is set to a value greater than 0 when the sound is stopped it will fade out over the specified length in seconds.
		public float fadeOutTime = 0;
		public AnimationCurve volumeCurve;
		public AnimationCurve pitchCurve;
		//Set when the asset has been deleted- will be killed upon game load.
		public bool toBeRemoved = false;
		public float Delay;
		//this is to track which foldouts are open when the user closes the options panel.
		//they will remain open from then on.
		public bool automationOpen = false;
	}
	#region GAME LOGIC EVENTARGS
	public class IG_Event_AlphaMessageEventArgs : System.EventArgs
	{
		public readonly string AlphaMessage;
		public readonly AlphaAnimationType AlphaAnimationId;
		public readonly int MessageID;
		public readonly AlphaPriority AlphaPriority;
		public readonly float AlphaDisplayTime;

		public IG_Event_AlphaMessageEventArgs(int msgID, string Message, AlphaAnimationType AnimationId, AlphaPriority Priority, float DisplayTime): base()
		{
			MessageID = msgID;
			AlphaMessage = Message;
			AlphaAnimationId = AnimationId;
			AlphaPriority = Priority;
			AlphaDisplayTime = DisplayTime;
		}
	}

	public class IG_Event_DismissAlphaMessageEventArgs : System.EventArgs
	{
		public readonly bool ClearScrolling;

		public IG_Event_DismissAlphaMessageEventArgs(bool CanClearScrolling): base()
		{
			ClearScrolling = CanClearScrolling;
		}
	}
	#endregion
}

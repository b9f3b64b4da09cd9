/*
 * Extends the autospin panel button so that releasing it switches the audio mixer snapshot and the
 * visible text objects, depending on whether the AUTOPLAY_PANEL game state is active. While that
 * state is active, it uses the menu snapshot, plays an animation sound and shows the close text.
 * Otherwise it restores the main snapshot and shows the open texts. SwitchAutoSpinText exposes the
 * text toggle to callers outside the hierarchy.
 */
using UnityEngine;
using UnityEngine.Audio;
using LordeLix.IGCommon_2_48;

namespace LordeLix.ReelMonsters {
  public class REMO_OpenAutoplayPanel : IGB_AutospinPanelButton {

      #region Inspector Variables
      [SerializeField] private GameObject[] _openPressedAutospinText = default;
      [SerializeField] private GameObject _closePressedAutospinText = default;
      [SerializeField] private AudioMixerSnapshot _menuSnapshot = null;
      [SerializeField] private AudioMixerSnapshot _mainSnapshot = null;
      #endregion

      #region Public Methods
      /// <summary>
      /// Public wrapper around the protected SwitchText, so the texts can be refreshed without a
      /// click.
      /// </summary>
      public void SwitchAutoSpinText ()
      {
          SwitchText();
       }
      #endregion

      #region Protected Methods
      protected override void MouseReleased ()
      {
        // The state is checked after the base handler has run, so the snapshot matches the state
        // as it stands at that point.
        base.MouseReleased ();
        if(IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
        {
          IGB_SoundManager.instance.TransitionSnapshot(_menuSnapshot);
          IGB_SoundManager.PlaySFX("RM_Main_Autospin_Animation");
        }
        else
        {
          IGB_SoundManager.instance.TransitionSnapshot(_mainSnapshot);
        }
      }

      /// <summary>
      /// The base switch runs first, and the texts are then set from the current AUTOPLAY_PANEL
      /// state. Null entries in either field are skipped, but the open text array itself must be
      /// assigned, because its Length is read without a check.
      /// </summary>
      protected override void SwitchText ()
      {
          base.SwitchText();

          if (IG_MainGame.IsStateActive(GameState.AUTOPLAY_PANEL))
          {
                  if (_closePressedAutospinText != null)
                  {
                      _closePressedAutospinText.SetActive(true);
                  }

                  // turn off the off open pressed autoplay. They have fiddly design...
                  for (int i = 0; i < _openPressedAutospinText.Length; i++)
                  {
                      if (_openPressedAutospinText[i] != null)
                      {
                          _openPressedAutospinText[i].SetActive(false);
                      }
                  }
          }
          else
          {
                  if (_closePressedAutospinText != null)
                  {
                      _closePressedAutospinText.SetActive(false);
                  }

                  // turn on the open pressed autoplay. They have fiddly design...
                  for (int i = 0; i < _openPressedAutospinText.Length; i++)
                  {
                      if (_openPressedAutospinText[i] != null)
                      {
                          _openPressedAutospinText[i].SetActive(true);
                      }
                  }
          }
      }
      #endregion
  }
}

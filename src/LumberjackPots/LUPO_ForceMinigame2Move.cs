using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.LumberjackPots
{
    /// <summary>
    /// Dev tool on the trap board: each release steps the forced wheel value of the next demo move
    /// through None, 1 to 6 and back to None. Minigame 2 clears the value on every resume.
    /// </summary>
    public class LUPO_ForceMinigame2Move : IGB_Button
    {
        private const int MAX_MOVE = 6;

        [SerializeField]
        private TextMesh _textMesh;

        protected override void OnEnable()
        {
            base.OnEnable();
            _textMesh.text = "Force\nNone";
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            int move = LUPO_Minigame2Controller._forceValueMG >= MAX_MOVE ? -1 : Mathf.Max(LUPO_Minigame2Controller._forceValueMG, 0) + 1;
            LUPO_Minigame2Controller._forceValueMG = move;
            _textMesh.text = "Force\n" + (move > 0 ? move.ToString() : "None");
        }
    }
}

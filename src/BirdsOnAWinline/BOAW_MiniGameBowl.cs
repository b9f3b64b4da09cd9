/*
 * One of three bowl buttons in the first mini game. A release picks this bowl's side, and the
 * pressed and active sprite changes also set a side-specific bool on the shared bowls animator.
 * Awake chooses that bool from the serialized side.
 */
using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.BirdsOnAWinline
{
    public class BOAW_MiniGameBowl : IGB_Button
    {
        private const string BOOL_LEFT = "Is Pressed Left";
        private const string BOOL_MIDDLE = "Is Pressed Middle";
        private const string BOOL_RIGHT = "Is Pressed Right";

        [SerializeField] private BowlSide _side;
        [SerializeField] private Animator _bowlsAnimator;

        private string _boolAnimation;

        protected override void Awake()
        {
            base.Awake();

            // A side outside these three cases leaves _boolAnimation null.
            switch (_side)
            {
                case BowlSide.Left:
                    _boolAnimation = BOOL_LEFT;
                    break;
                case BowlSide.Middle:
                    _boolAnimation = BOOL_MIDDLE;
                    break;
                case BowlSide.Right:
                    _boolAnimation = BOOL_RIGHT;
                    break;
            }
        }

        protected override void MouseReleased()
        {
            base.MouseReleased();
            BOAW_MiniGame1.PickBowl(_side);
        }

        public override void SpriteChangePressed()
        {
            base.SpriteChangePressed();
            // The bool stays true until SpriteChangeActive clears it.
            _bowlsAnimator.SetBool(_boolAnimation, true);
        }

        public override void SpriteChangeActive()
        {
            base.SpriteChangeActive();
            _bowlsAnimator.SetBool(_boolAnimation, false);
        }
    }
}

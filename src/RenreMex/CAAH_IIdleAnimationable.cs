/*
 * Idle animation lifecycle of initialize, start and end, each call given the animated Transform.
 */
using UnityEngine;

namespace LordeLix.RenreMex
{
    /// <summary>
    /// アイドル時アニメーションのインターフェース
    /// </summary>
    [SerializeField]
    public interface CAAH_IIdleAnimationable
    {
        void Initialize(Transform self);
        void StartAnimation(Transform self);
        void EndAnimation(Transform self);
    }
}

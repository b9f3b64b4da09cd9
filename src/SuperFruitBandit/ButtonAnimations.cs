using UnityEngine;
using LordeLix.IGCommon_2_48;

namespace LordeLix.SuperFruitBandit
{
    /// <summary>
    /// ギャンブルボタンのアニメーションを表す。
    /// </summary>
    public enum ButtonAnimations
    {
        /// <summary>
        /// ボタンを押下する
        /// </summary>
        Press,
        /// <summary>
        /// ボタンを離す
        /// </summary>
        Release
    }
}

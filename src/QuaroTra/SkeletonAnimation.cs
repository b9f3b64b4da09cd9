namespace LordeLix.QuaroTra
{
    /// <summary>
    /// 子役キャラクターのスパインアニメーション
    /// </summary>
    public enum KidSpineAnimations
    {
        /// <summary>
        /// CRANE_KICK
        /// </summary>
        CRANE_KICK = 0,
        /// <summary>
        /// FALL
        /// </summary>
        FALL,
        /// <summary>
        /// FLYING_KICK
        /// </summary>
        FLYING_KICK,
        /// <summary>
        /// FRONT_KICK
        /// </summary>
        FRONT_KICK,
        /// <summary>
        /// FRONT_PUNCH
        /// </summary>
        FRONT_PUNCH,
        /// <summary>
        /// IDLE2
        /// </summary>
        IDLE2,
        /// <summary>
        /// IDLE3
        /// </summary>
        IDLE3,
        /// <summary>
        /// IDLE3_STRETCH
        /// </summary>
        IDLE3_STRETCH,
        /// <summary>
        /// RISE
        /// </summary>
        RISE,
        /// <summary>
        /// UPPERCUT
        /// </summary>
        UPPERCUT,
        /// <summary>
        /// UPPERCUT2
        /// </summary>
        UPPERCUT2,
        /// <summary>
        /// WALK
        /// </summary>
        WALK
    }

    /// <summary>
    /// ジェットキャラクターのスパインアニメーション
    /// </summary>
    public enum JerkSpineAnimations
    {
        /// <summary>
        /// FALL
        /// </summary>
        FALL = 0,
        /// <summary>
        /// HIGHKICK
        /// </summary>
        HIGHKICK,
        /// <summary>
        /// IDLE
        /// </summary>
        IDLE,
        /// <summary>
        /// IDLE_JUMP
        /// </summary>
        IDLE_JUMP,
        /// <summary>
        /// IDLE_POSE
        /// </summary>
        IDLE_POSE,
        /// <summary>
        /// KICK
        /// </summary>
        KICK,
        /// <summary>
        /// RISE
        /// </summary>
        RISE,
        /// <summary>
        /// WALK
        /// </summary>
        WALK
    }
}

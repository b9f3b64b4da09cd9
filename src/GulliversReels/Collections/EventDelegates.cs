namespace LordeLix.GulliversReels.Collections
{
    /// <summary>
    /// 足がぶつかった際のイベント.
    /// </summary>
    /// <param name="impactForce">衝撃力</param>
    /// <param name="shakeDuration">シェイクの期間</param>
    public delegate void FeetSmashEvent(float impactForce, float shakeDuration);

    /// <summary>
    /// 破壊した際のイベント.
    /// </summary>
    public delegate void DestroyEvent();
}

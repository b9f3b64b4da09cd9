namespace LordeLix.QuaroTra.Spine
{
    /// <summary>
    /// ボーンTimeline情報を共有する補完
    /// </summary>
    public interface Timeline
    {
        /// <summary>
        /// スケルトンのアニメーションを適用
        /// </summary>
        /// <param name="skeleton">対象のスケルトン</param>
        /// <param name="lastTime">この前のアニメーションタイム</param>
        /// <param name="time">現在のアニメーションタイム</param>
        /// <param name="events">awake時に発報するイベント</param>
        /// <param name="alpha">0以上1以下でのアニメーション要素値</param>
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
    }
}

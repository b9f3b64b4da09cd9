namespace LordeLix.RenreMex
{
    /// <summary>
    /// モーションカーブの割合を求めるアルゴリズムのインターフェース
    /// </summary>
    public interface CAAH_IEaseTypeable
    {
        /// <summary>
        /// モーションカーブの割合を取得する。
        /// </summary>
        /// <param name="currentLerpTime">現在のアニメーションタイムレンジ値</param>
        /// <param name="lerpTime">アニメーションタイムレンジ値</param>
        /// <returns>モーションカーブ割合値</returns>
        float GetPercentage(float currentLerpTime, float lerpTime);
    }
}

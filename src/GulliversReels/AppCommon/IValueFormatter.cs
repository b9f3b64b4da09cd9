namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// 値を書式化する。
    /// </summary>
    public interface IValueFormatter
    {
        /// <summary>
        /// フォーマットされた文字列値を取得する。
        /// </summary>
        /// <param name="value">int形式の書式化前の値</param>
        /// <returns>書式化後の文字列値</returns>
        string FormatValue(int value);
    }
}

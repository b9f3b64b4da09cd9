namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// 引数が0個でパラメータがないメソッド
    /// </summary>
    public delegate void Function();

    /// <summary>
    /// 引数が1個
    /// </summary>
    /// <typeparam name="T">引数の型</typeparam>
    /// <param name="param">引数</param>
    public delegate void Function<T>(T param) where T : class, System.IComparable;
}

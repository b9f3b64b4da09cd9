namespace LordeLix.QuaroTra.Spine
{
    /// <summary>
    /// ブレンドモード
    /// </summary>
    public enum BlendMode
    {
        /// <summary>
        /// normal is 0, so a default-initialised BlendMode is normal.
        /// </summary>
        normal = 0,
        additive,
        multiply,
        screen
    }

    /// <summary>
    /// 更新可能なもののインターフェース
    /// </summary>
    public interface IUpdatable
    {
        void Update();
    }
}

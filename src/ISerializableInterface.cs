/// <summary>
/// 文字列として保存、復元できるもののインターフェース
/// </summary>
public interface ISerializableInterface
{
    /// <summary>
    /// Passing the result of GetString to SetString should restore the same state.
    /// </summary>
    string GetString();
    void SetString(string value);
}

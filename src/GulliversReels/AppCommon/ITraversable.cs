using UnityEngine;
using UnityEngine.Serialization;

namespace LordeLix.GulliversReels.AppCommon
{
    /// <summary>
    /// 進行するものを強制する
    /// </summary>
    public interface ITraversable
    {
        /// <summary>
        /// ポイントを取得する。
        /// </summary>
        /// <param name="T">進行ポイント</param>
        /// <returns>座標</returns>
        Vector3 GetPoint(float T);
    }
}

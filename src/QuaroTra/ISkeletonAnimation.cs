using LordeLix.QuaroTra.Spine;
namespace LordeLix.QuaroTra
{
    /// <summary>
    /// ボーン更新時のイベント
    /// </summary>
    /// <param name="skeletonRenderer">更新されたスケルトンアニメーション</param>
    public delegate void UpdateBonesDelegate(ISkeletonAnimation skeletonRenderer);

    /// <summary>
    /// <see cref="Skeleton"/>処理内容を提供する。
    /// </summary>
    public interface ISkeletonAnimation
    {
        /// <summary>
        /// ボーンをローカルで更新する際に発行する。
        /// </summary>
        event UpdateBonesDelegate UpdateLocal;
        /// <summary>
        /// ボーンをワールド座標で更新する際に発行する。
        /// </summary>
        event UpdateBonesDelegate UpdateWorld;
        /// <summary>
        /// 更新が完全に終了した際に発行する。
        /// </summary>
        event UpdateBonesDelegate UpdateComplete;

        /// <summary>
        /// 最後にスケルトン処理を行う
        /// </summary>
        void LateUpdate();

        /// <summary>
        /// 対象のSkeleton.
        /// </summary>
        Skeleton Skeleton { get; }
    }
}

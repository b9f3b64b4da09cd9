/*
 * Factory interface that makes one attachment type per method, plus the matching attachment type
 * enum starting at region 0.
 */
namespace LordeLix.QuaroTra.Spine
{
    /// <summary>
    /// アタッチメントを生成するインターフェース
    /// </summary>
    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        WeightedMeshAttachment NewWeightedMeshAttachment(Skin skin, string name, string path);
        /// <summary>
        /// The only factory method with no path argument.
        /// </summary>
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
    }

    /// <summary>
    /// アタッチメントの種類
    /// </summary>
    public enum AttachmentType
    {
        region = 0,
        boundingbox,
        mesh,
        weightedmesh
    }
}

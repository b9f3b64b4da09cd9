/*
 * Interface that builds a Unity mesh from a skeleton, takes a write-only scale, and exposes the
 * latest mesh.
 */
using LordeLix.QuaroTra.Spine;

namespace LordeLix.QuaroTra.Spine.Unity.MeshGeneration
{
    /// <summary>
    /// メッシュ作成共通のインターフェース
    /// </summary>
    public interface ISimpleMeshGenerator
    {
        float Scale { set; }
        UnityEngine.Mesh GenerateMesh(Skeleton skeleton);
        
        UnityEngine.Mesh LastGeneratedMesh { get; }
    }
}

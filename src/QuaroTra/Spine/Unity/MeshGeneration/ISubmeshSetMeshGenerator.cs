/*
 * Interface that builds a mesh and its materials from a start-to-end range of submesh
 * instructions.
 */
using LordeLix.QuaroTra.Spine;

namespace LordeLix.QuaroTra.Spine.Unity.MeshGeneration
{
    /// <summary>
    /// サブメッシュの範囲からメッシュを作成するインターフェース
    /// </summary>
    public interface ISubmeshSetMeshGenerator
    {
        MeshAndMaterials GenerateMesh(ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);

        bool GenerateNormals { get; set; }
    }
}

/*
 * Two-step mesh builder: GenerateInstruction turns a skeleton into an instruction, and
 * GenerateMesh turns that instruction into a mesh with its materials.
 */
using LordeLix.QuaroTra.Spine;
using System.Collections.Generic;

namespace LordeLix.QuaroTra.Spine.Unity.MeshGeneration
{
    /// <summary>
    /// サブメッシュ処理を元にメッシュを作成するインターフェース
    /// </summary>
    public interface ISubmeshedMeshGenerator
    {
        SubmeshedMeshInstruction GenerateInstruction(Skeleton skeleton);
        MeshAndMaterials GenerateMesh(SubmeshedMeshInstruction wholeMeshInstruction);

        List<Slot> Separators { get; }
    }
}

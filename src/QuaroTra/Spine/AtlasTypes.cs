/*
 * Texture enums for format, filter and wrap mode, plus a loader interface that loads and unloads
 * textures for atlas pages. Each enum starts at 0 and counts up in declaration order.
 */
namespace LordeLix.QuaroTra.Spine
{
    /// <summary>
    /// テクスチャのフォーマット
    /// </summary>
    public enum Format
    {
        Alpha = 0,
        Intensity,
        LuminanceAlpha,
        RGB565,
        RGBA4444,
        RGB888,
        RGBA8888
    }

    /// <summary>
    /// テクスチャのフィルタ
    /// </summary>
    public enum TextureFilter
    {
        Nearest = 0,
        Linear,
        MipMap,
        MipMapNearestNearest,
        MipMapLinearNearest,
        MipMapNearestLinear,
        MipMapLinearLinear
    }

    /// <summary>
    /// テクスチャのラップモード
    /// </summary>
    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// テクスチャを読み込み、解放するインターフェース
    /// </summary>
    public interface TextureLoader
    {
        /// <summary>
        /// Gets the page to fill and the path of the texture file to load for it.
        /// </summary>
        void Load(AtlasPage page, string path);
        /// <summary>
        /// Takes a plain object, so each loader casts it to its own texture type.
        /// </summary>
        void Unload(object texture);
    }
}

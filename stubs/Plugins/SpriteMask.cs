// Stands in for the third-party sprite-masking asset's SpriteMask component (not Unity's own
// UnityEngine.SpriteMask). The only member the code calls is the static material lookup, whose
// result the code never uses; masking is not drawn here, so it returns no material.
using UnityEngine;

public class SpriteMask
{
    /// <summary>
    /// The masking material for the sprites under the given transform; none here.
    /// </summary>
    public static Material GetSpriteMaskMaterial(Transform transform)
    {
        return null;
    }
}

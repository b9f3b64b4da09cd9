using UnityEngine;

public class QuadSizer : MonoBehaviour
{
    /// <summary>
    /// The quad resizer component used to make sure the quad is resized when its enabled.
    /// </summary>
    protected  void OnEnable()
    {
        Resize();
    }


    /// <summary>
    /// Resizes the quad to fit on screen.
    /// </summary>
    public void Resize()
    {
        float cameraHeight = Camera.main.orthographicSize * 2;
        float cameraWidth = 3 * cameraHeight / 4;

        // X takes the height and Y the width because the -90° Z rotation swaps them on screen. An
        // orthographicSize of 5 gives 10 by 7.5.
        transform.localScale = new Vector3(cameraHeight, cameraWidth, 1);
        transform.rotation = Quaternion.Euler(0, 0, -90);
    }
}

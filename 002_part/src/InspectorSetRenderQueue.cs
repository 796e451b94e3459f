using UnityEngine;

/// <summary>
/// Sets the render queue of every renderer under this object.
/// </summary>
public class InspectorSetRenderQueue : MonoBehaviour
{
    public int RenderQueue = 3000;

    public void UpdateQueue()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.material.renderQueue = RenderQueue;
        }
    }
}

using UnityEngine;

/// <summary>
/// Carried by a UI effect prefab to keep its renderers inside its panel's clip area. The clipping
/// itself is the renderer's work, which the engine stand-in does not do, so nothing here is called.
/// </summary>
public class UIPanelRendererClip : MonoBehaviour
{
}

// Stand-in for NGUI: the clipping panel and the scroll view that drags it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;

    /// <summary>
    /// Centre x, y and size z, w of the clip area, set by the scene.
    /// </summary>
    public Vector4 baseClipRegion;

    Vector2 mClipOffset;

    /// <summary>
    /// Setting a new offset runs onClipMove.
    /// </summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset.x == value.x && mClipOffset.y == value.y)
                return;
            mClipOffset = value;
            if (onClipMove != null)
                onClipMove(this);
        }
    }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    public Movement movement = Movement.Horizontal;

    /// <summary>
    /// Moves the panel's content as a drag does: the transform by relative, the clip offset the
    /// opposite way.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        UIPanel panel = GetComponent<UIPanel>();
        transform.localPosition += relative;
        panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
    }

    /// <summary>
    /// Moves back to where the content started, where the clip offset is zero.
    /// </summary>
    public void ResetPosition()
    {
        MoveRelative(GetComponent<UIPanel>().clipOffset);
    }
}

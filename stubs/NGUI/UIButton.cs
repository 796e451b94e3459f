// Stand-in for NGUI: the button and its colour states. NGUI's input sends OnPress, OnHover, OnSelect
// and OnClick as messages; here the host sends them.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;

    UIWidget mWidget;
    bool mInitDone;

    protected virtual void Awake()
    {
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }
    }

    /// <summary>
    /// Once, when first awake: the widget on this object gives the normal colour.
    /// </summary>
    protected virtual void OnInit()
    {
        mWidget = GetComponent<UIWidget>();
        if (mWidget != null)
            defaultColor = mWidget.color;
    }

    protected virtual void OnEnable() { }

    protected virtual void OnDisable() { }

    protected virtual void OnPress(bool isPressed) { SetState(isPressed ? State.Pressed : State.Normal, false); }

    protected virtual void OnHover(bool isOver) { SetState(isOver ? State.Hover : State.Normal, false); }

    protected virtual void OnSelect(bool isSelected) { SetState(isSelected ? State.Hover : State.Normal, false); }

    /// <summary>
    /// Tints the widget with the state's colour, at once (the stand-in does not fade). The
    /// stand-in has no separate disabled colour: Disabled shows defaultColor.
    /// </summary>
    public void SetState(State state, bool instant)
    {
        if (mWidget != null)
            mWidget.color = state == State.Hover ? hover : state == State.Pressed ? pressed : defaultColor;
    }
}

public class UIButton : UIButtonColor
{
    protected virtual void OnClick() { }
}

using UnityEngine;

/// <summary>
/// The sound a button plays on click; empty plays the default.
/// </summary>
public class FUISound : MonoBehaviour
{
    public string BtnClickSound;
}

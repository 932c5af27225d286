using UnityEngine.UI;

/// <summary>
/// The project's label component. It is a Text, so code that takes a Text (CountdownTimerUI, casts
/// to Text) can be handed one directly.
/// </summary>
public class UIText : Text
{
}

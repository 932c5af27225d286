using UnityEngine;

/// <summary>
/// Game view helpers with empty bodies; calls have no effect.
/// </summary>
public static class PlayHelper
{
    public static void MaximizeGameView()
    {
    }

    public static void UnmaximizeGameView()
    {
    }
}

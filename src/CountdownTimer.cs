using UnityEngine;

/// <summary>
/// The kind of every countdown timer object (CountdownTimer2 and its keyed forms), whose game
/// objects are named after it.
/// </summary>
public abstract class CountdownTimer : MonoBehaviour
{
}

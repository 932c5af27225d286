/// <summary>
/// Marks an episode as unchanged, newly added or updated.
/// </summary>
public enum StoryEpisodeUpdateStatus
{
    NONE,
    NEW,
    UPDATE
};

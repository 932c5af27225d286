/// <summary>
/// A node of a story's room graph (StoryStateHelper): a room or a goto.
/// </summary>
public abstract class StoryNode
{
}

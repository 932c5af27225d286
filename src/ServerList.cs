/// <summary>
/// A list whose items are plain strings, with all behavior inherited from the generic list base.
/// </summary>
public class ServerList : UIListBase<string>
{
}

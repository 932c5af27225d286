/// <summary>
/// Groups a host, a port and an AccessToken as settable properties.
/// </summary>
public class UserFrontend
{
    public string host { get; set; }
    public uint port { get; set; }
    public AccessToken access_token { get; set; }
}

/// <summary>
/// Chooses the HTTP method, GET or POST, for a web request.
/// </summary>
public enum WebRequestMethod {
    GET,
    POST
}

/*
 * Serializable login fields: type, username, password and integer server_select.
 */
using System;

[Serializable]
public class UserLogin
{
    public string type { get; set; }
    public string username { get; set; }
    public string password { get; set; }
    public int server_select { get; set; }
}

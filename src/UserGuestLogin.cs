/*
 * Serializable type pairing a username and password as properties.
 */
using System;

[Serializable]
public class UserGuestLogin
{
    public string username { get; set; }
    public string password { get; set; }
}

// Stand-in game server: the accounts, kept in memory for the life of the process.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
    internal class User
    {
        public uint Id;
        public string Password;
    }

    // The frontend's pass, as src/LobbyNetwork.cs's AccessToken: user_id, time, password, sync_data, signature.
    internal struct Pass
    {
        public uint UserId, Time, Password, SyncData, Signature;
    }

    internal class Users
    {
        private readonly object _Lock = new object();
        private readonly Dictionary<uint, User> _ById = new Dictionary<uint, User>();
        private readonly Dictionary<string, User> _ByGameToken = new Dictionary<string, User>();
        private readonly byte[] _Key = RandomNumberGenerator.GetBytes(32);
        private uint _NextId = 1;

        public User CreateGuest()
        {
            lock (_Lock)
            {
                var user = new User { Id = _NextId++, Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant() };
                _ById.Add(user.Id, user);
                return user;
            }
        }

        // null when the id is unknown or the password wrong.
        public User Find(uint id, string password)
        {
            lock (_Lock)
            {
                return _ById.TryGetValue(id, out var user) && user.Password == password ? user : null;
            }
        }

        public string IssueGameToken(User user)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            lock (_Lock) _ByGameToken[token] = user;
            return token;
        }

        public User FindByGameToken(string token)
        {
            lock (_Lock) return token != null && _ByGameToken.TryGetValue(token, out var user) ? user : null;
        }

        public Pass IssuePass(User user)
        {
            var pass = new Pass
            {
                UserId = user.Id,
                Time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Password = BinaryPrimitives.ReadUInt32BigEndian(RandomNumberGenerator.GetBytes(4)),
                SyncData = 0
            };
            pass.Signature = Sign(pass);
            return pass;
        }

        // The pass's user when its signature is this server's, else null. A pass stays good for reconnects.
        public User FindByPass(Pass pass)
        {
            if (pass.Signature != Sign(pass)) return null;
            lock (_Lock) return _ById.TryGetValue(pass.UserId, out var user) ? user : null;
        }

        private uint Sign(Pass pass)
        {
            var data = new byte[16];
            BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(0), pass.UserId);
            BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(4), pass.Time);
            BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(8), pass.Password);
            BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(12), pass.SyncData);
            return BinaryPrimitives.ReadUInt32BigEndian(HMACSHA256.HashData(_Key, data));
        }
    }
}

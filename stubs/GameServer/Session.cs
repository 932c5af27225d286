// Stand-in game server: one client connection. Each answer is written field by field as the matching Recv* of
// src/ApiTranslator.cs reads it. The server never closes a connection itself.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Pritaza;

namespace GameServer
{
    internal class Session
    {
        private const uint PROTOCOL_VERSION = 1;

        private readonly TcpClient _Tcp;
        private readonly Users _Users;
        private readonly int _Number;
        private NetworkStream _Stream;

        public Session(TcpClient tcp, Users users, int number)
        {
            _Tcp = tcp;
            _Users = users;
            _Number = number;
        }

        public void Run()
        {
            Log("connected");
            try
            {
                _Stream = _Tcp.GetStream();
                while (true) Handle(new PacketReader(PacketFrame.Read(_Stream)));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidDataException)
            {
            }
            _Tcp.Close();
            Log("closed");
        }

        private void Handle(PacketReader packet)
        {
            var code = packet.ReadUint16();
            try
            {
                switch (code)
                {
                    case 9: NewUserWithInstanceId(packet); break;
                    case 10: LoginToken(packet); break;
                    case 11: NewLoginGuest(packet); break;
                    case 108: LoginWithTokenV3(packet); break;
                    case 200: Send(Message(201)); break;
                    default: Log("unhandled packet " + code); break;
                }
            }
            catch (EndOfStreamException)
            {
                Log("packet " + code + " is shorter than its fields");
            }
        }

        // out 9 new_user_with_instance_id: u8 version, str instance_id
        private void NewUserWithInstanceId(PacketReader packet)
        {
            var version = packet.ReadUint8();
            packet.ReadString();
            if (!CheckVersion(version)) return;

            var user = _Users.CreateGuest();
            Log("9 new guest -> 2 new_user_data, user " + user.Id);
            var answer = Message(2);
            answer.WriteUint32(user.Id);
            answer.WriteString(user.Password);
            Send(answer);
        }

        // out 11 new_login_guest: u8 version, u32 user_id, str password, str client
        private void NewLoginGuest(PacketReader packet)
        {
            var version = packet.ReadUint8();
            var userId = packet.ReadUint32();
            var password = packet.ReadString();
            packet.ReadString();
            if (!CheckVersion(version)) return;

            var user = _Users.Find(userId, password);
            if (user == null)
            {
                Log("11 guest login, user " + userId + ": wrong id or password -> 4 error_login");
                SendErrorLogin("401", "wrong user id or password");
                return;
            }
            Log("11 guest login, user " + user.Id + " -> 101 login_token");
            var answer = Message(101);
            answer.WriteString(_Users.IssueGameToken(user));
            Send(answer);
        }

        // out 10 login_token: u8 version, u8 platform, str token, str client, str instance_id,
        // varint force_mute, varint sync_data, str campaign
        private void LoginToken(PacketReader packet)
        {
            var version = packet.ReadUint8();
            packet.ReadUint8();
            var token = packet.ReadString();
            packet.ReadString();
            packet.ReadString();
            packet.ReadVaryUlong();
            packet.ReadVaryUlong();
            packet.ReadString();
            if (!CheckVersion(version)) return;

            var user = _Users.FindByGameToken(token);
            if (user == null)
            {
                Log("10 token login: unknown token -> 4 error_login");
                SendErrorLogin("401", "unknown login token");
                return;
            }

            // The frontend is this same server: the address and port this connection came in on.
            var local = (IPEndPoint)_Tcp.Client.LocalEndPoint;
            var pass = _Users.IssuePass(user);
            Log("10 token login, user " + user.Id + " -> 100 forward_to_frontend " + local);
            var answer = Message(100);
            answer.WriteString(local.Address.ToString());
            answer.WriteUint16((uint)local.Port);
            answer.WriteUint32(pass.UserId);
            answer.WriteUint32(pass.Time);
            answer.WriteUint32(pass.Password);
            answer.WriteUint32(pass.SyncData);
            answer.WriteUint32(pass.Signature);
            Send(answer);
        }

        // out 108 login_with_token_v3: u8 version, AccessToken (5 x u32), u8 wait_enter_packet, str app_version, str instance_id
        private void LoginWithTokenV3(PacketReader packet)
        {
            var version = packet.ReadUint8();
            var pass = new Pass
            {
                UserId = packet.ReadUint32(),
                Time = packet.ReadUint32(),
                Password = packet.ReadUint32(),
                SyncData = packet.ReadUint32(),
                Signature = packet.ReadUint32()
            };
            packet.ReadUint8();
            packet.ReadString();
            packet.ReadString();
            if (!CheckVersion(version)) return;

            var user = _Users.FindByPass(pass);
            if (user == null)
            {
                // reconnect_to 1: the client signs in again at the login server with its game token.
                Log("108 frontend login: bad access token -> 1 error");
                var error = Message(1);
                error.WriteString("error");
                error.WriteString("access token not accepted, please sign in again");
                error.WriteUint8(1);
                Send(error);
                return;
            }
            Log("108 frontend login, user " + user.Id + " -> 1000 user_data, 1103 setting_new, 12000 user_online_success, 1834 scene_home_with_language");

            // 1000 user_data: u32 user_id, GameCurrency (u32 ticket, u32 diamond, u32 ads_token), u8 setting_packet
            var userData = Message(1000);
            userData.WriteUint32(user.Id);
            userData.WriteUint32(0);
            userData.WriteUint32(0);
            userData.WriteUint32(0);
            userData.WriteUint8(0);
            Send(userData);

            // 1103 setting_new: music_mute, music_volume (0-100), sound_mute, sound_volume, vibrate,
            // novel_text_speed and chat_balloon_speed (indexes), all varints
            var setting = Message(1103);
            setting.WriteVaryUlong(0);
            setting.WriteVaryUlong(100);
            setting.WriteVaryUlong(0);
            setting.WriteVaryUlong(100);
            setting.WriteVaryUlong(1);
            setting.WriteVaryUlong(1);
            setting.WriteVaryUlong(0);
            Send(setting);

            Send(Message(12000));

            // 1834 scene_home_with_language, HomeStoryData3: Banner[], StoryPreviewWithLanguage[] reading,
            // StoryCategoryWithLanguage[] story, then favorite and story_ended (str category_id, str name, story[]).
            // No stories are served.
            var home = Message(1834);
            home.WriteLength(0);
            home.WriteLength(0);
            home.WriteLength(0);
            home.WriteString("");
            home.WriteString("");
            home.WriteLength(0);
            home.WriteString("");
            home.WriteString("");
            home.WriteLength(0);
            Send(home);
        }

        private bool CheckVersion(uint version)
        {
            if (version == PROTOCOL_VERSION) return true;
            Log("protocol version " + version + " -> 3 invalid_protocol_version");
            Send(Message(3));
            return false;
        }

        // in 4 error_login: str code, str text
        private void SendErrorLogin(string code, string text)
        {
            var error = Message(4);
            error.WriteString(code);
            error.WriteString(text);
            Send(error);
        }

        private static PacketWriter Message(uint code)
        {
            var writer = new PacketWriter(64);
            writer.WriteUint16(code);
            return writer;
        }

        private void Send(PacketWriter message)
        {
            _Stream.Write(PacketFrame.Wrap(message));
        }

        private void Log(string text)
        {
            Console.WriteLine("[" + _Number + "] " + text);
        }
    }
}

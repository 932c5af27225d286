/*
 * Signs in against a separate server process. Each test launches GameServer.dll on a free port and
 * builds clients wired as the game wires them. It then runs frames until receiver callbacks fill
 * in each Client record. A new guest gets an id and password, and a stored token lets a later
 * client sign in again. A freshly started server rejects that token. Dispose cleans up the clients
 * before killing the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pritaza;
using UnityEngine;
using Xunit;

public class LoginTests : EngineTest
{
    /// <summary>
    /// Holds the results captured from one client's receiver events; a zero UserId and a null
    /// ErrorCode mean no answer has come yet.
    /// </summary>
    private sealed class Client
    {
        public GameNetworkController Net;
        public LoginController Login;
        public DelegateReceiver Receiver => Net.GetReceiver();
        public uint UserId;
        public HomeStoryData3 Home;
        public string ErrorCode;
    }

    private Process server;
    private int port;
    private readonly Game game = new GameObject("Game").AddComponent<Game>();
    private readonly List<Client> clients = new List<Client>();

    public LoginTests() => StartServer();

    // The stand-in server as a child process on a free loopback port; a new one knows no accounts.
    private void StartServer()
    {
        // When DOTNET_HOST_PATH is set, it names the dotnet host to use; otherwise the host is
        // looked up as dotnet.
        var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
        info.ArgumentList.Add("--port");
        // Port 0 lets the server choose a free port. The first output line reports it, and the
        // text after its last colon is parsed as the port.
        info.ArgumentList.Add("0");
        var listening = new TaskCompletionSource<string>();
        server = Process.Start(info);
        // Only the first line counts, because TrySetResult ignores later ones. A null line,
        // meaning the stream closed, becomes empty text, so parsing fails instead of the test
        // waiting.
        server.OutputDataReceived += (_, e) => listening.TrySetResult(e.Data ?? "");
        server.BeginOutputReadLine();
        // The process gets twenty seconds to start before the test fails.
        Assert.True(listening.Task.Wait(TimeSpan.FromSeconds(20)), "stand-in server did not start");
        port = int.Parse(listening.Task.Result.Split(':').Last());
    }

    private void StopServer()
    {
        server.Kill();
        // Waiting for the exit means a following StartServer runs only after the old process is
        // gone.
        server.WaitForExit();
        server.Dispose();
    }

    public override void Dispose()
    {
        // Clients are cleaned up before the server is killed.
        clients.ForEach(c => c.Net.Cleanup());
        StopServer();
        base.Dispose();
    }

    // Joined as Game.Initialize joins them; the shipped server list, with each channel pointed at this test's port.
    private Client NewClient()
    {
        // Each client gets its own bundle and database built from the shipped addressable
        // settings.
        var bundle = new AddressableBundleInternal(Game.ADDRESSABLE_BASE_URL, Game.ADDRESSABLE_GAME_ID, BundleEntryPoint.entryPoint.GetEntryPoint());
        var database = new Database(bundle);
        var client = new Client();
        // The two event lambdas reach client.Login through the closure, because the
        // LoginController is created only after the network controller it depends on.
        client.Net = new GameNetworkController(game, database, new GameNetwork.GameEvent
        {
            IsAlreadyLogin = () => client.Login.AlreadyLogin(),
            OnReconnect = () => client.Login.LoginWithCurrentServer(),
        });
        client.Login = new LoginController(client.Net, client.Receiver, new DialogBuilder(new ResourceLoader(bundle, null, database)), () => 0, () => { });
        client.Receiver.OnUserData += (id, _, _) => client.UserId = id;
        client.Receiver.OnSceneHomeWithLanguage += home => client.Home = home;
        client.Receiver.OnErrorLogin += (code, _) => client.ErrorCode = code;

        var loaded = false;
        // The server list loads only after bundle initialization completes, and frames run until
        // the list is in.
        bundle.Initialize((_, _) => database.LoadServerList(() => loaded = true));
        StepUntil(() => loaded);
        var servers = database.GetServerData();
        // Each server keeps its name and channel hosts but points at this test's port, and the
        // first server in the list is selected.
        client.Net.Initialize(servers.ToDictionary(s => s.Name,
            s => (IReadOnlyList<GameNetwork.EndPoint>)s.ChannelList.Select(e => new GameNetwork.EndPoint(e.Host, port)).ToList()), servers[0].Name);
        clients.Add(client);
        return client;
    }

    // A new guest account; the login screen's continue is run only when asked.
    private (uint id, string password) NewGuest(Client client, bool enterGame)
    {
        string user = null, password = null;
        // The callback receives the id as a numeric string, the password, and a continue action.
        client.Login.LoginNewGuest((u, p, enter) =>
        {
            (user, password) = (u, p);
            if (enterGame) enter();
        });
        StepUntil(() => user != null);
        return (uint.Parse(user), password);
    }

    [Fact]
    public void NewGuestReachesHomeThenReturnsFromStoredToken()
    {
        var first = NewClient();
        // A new client with a fresh prefs file has no stored login.
        Assert.False(first.Login.AlreadyLogin());
        var guest = NewGuest(first, enterGame: true);
        StepUntil(() => first.Home != null);
        Assert.Equal(guest.id, first.UserId);
        // A non-null favorite shows the home packet was parsed.
        Assert.NotNull(first.Home.favorite);
        Assert.True(first.Login.AlreadyLogin());

        // App restart: a fresh client signs in from the token the first one stored.
        first.Net.Cleanup();
        var again = NewClient();
        // The second client finds the token through the same PlayerPrefs file the first one wrote.
        Assert.True(again.Login.AlreadyLogin());
        again.Login.LoginWithCurrentUser();
        StepUntil(() => again.Home != null);
        Assert.Equal(guest.id, again.UserId);
    }

    [Fact]
    public void StoredTokenTheServerRejectsIsCleared()
    {
        var first = NewClient();
        NewGuest(first, enterGame: true);
        StepUntil(() => first.Home != null);
        first.Net.Cleanup();
        // A restarted server knows no accounts, so it cannot accept the stored token.
        StopServer();
        StartServer();

        // Capture starts before the client is built, so the failed dialog's exception lands in
        // this log.
        var log = CaptureErrors();
        var again = NewClient();
        Assert.True(again.Login.AlreadyLogin());
        again.Login.LoginWithCurrentUser();
        StepUntil(() => again.ErrorCode != null);
        Assert.Equal("401", again.ErrorCode);
        // The rejected token is removed from storage.
        Assert.False(again.Login.AlreadyLogin());
        // The error dialog is asked for; its blocking screen's prefab is not in this build.
        Assert.Contains("at DialogBuilder.NewFetalErrorDialog", log.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GuestSignInWithIdAndPassword(bool rightPassword)
    {
        // One client creates the guest without entering the game, and a second client signs in
        // with those credentials.
        var guest = NewGuest(NewClient(), enterGame: false);
        var client = NewClient();
        client.Login.LoginGuest(guest.id, rightPassword ? guest.password : guest.password + "x");
        // The loop stops at whichever outcome comes first.
        StepUntil(() => client.UserId != 0 || client.ErrorCode != null);
        if (rightPassword)
        {
            Assert.Equal(guest.id, client.UserId);
            Assert.Null(client.ErrorCode);
            return;
        }
        Assert.Equal("401", client.ErrorCode);
        // A refused sign-in leaves UserId at zero.
        Assert.Equal(0u, client.UserId);
        // The sign-in stopped waiting: no handler left for a game token or a forward to the frontend.
        Assert.Null(client.Receiver.OnLoginToken);
        Assert.Null(client.Receiver.OnForwardToFrontend);
    }
}

/*
 * Holds the selected server group and channel, saves them in PlayerPrefs, and raises
 * OnServerChange when they change. It turns them into an endpoint for login connections through
 * the wrapped GameNetwork. Initialize must run first, since the ServerGroup setter and
 * ConnectToLogin both read serverList. The remaining methods forward to GameNetwork.
 */
using System;
using System.Collections.Generic;
using Pritaza;
using UnityEngine;

public class GameNetworkController
{
	public event Action<string, int> OnServerChange;

	public GameNetwork Network { get; private set; }

	private const string SERVER_GROUP   = "SERVER_GROUP";
	private const string SERVER_CHANNEL = "SERVER_CHANNEL";
	private const string SERVER_SELECT  = "SERVER_SELECT";


	private IReadOnlyDictionary<string, IReadOnlyList<GameNetwork.EndPoint>> serverList;
	private string defaultServer;

	private string serverGroup   = "";
	private int    serverChannel = 1;

	public string ServerGroup
	{
		get => serverGroup;
		set
		{
			serverGroup = value;
			// The field keeps the raw value, but an unknown group is saved as defaultServer;
			// setting "X" that is absent from the list stores defaultServer.
			PlayerPrefs.SetString(SERVER_GROUP, serverList.ContainsKey(serverGroup) ? serverGroup : defaultServer);
			SendEvent();
		}
	}

	public int ServerChannel
	{
		get => serverChannel;
		set
		{
			// Used directly as a list index by ConnectToLogin, so the default 1 selects the
			// group's second endpoint, and an out-of-range value throws there.
			serverChannel = value;
			PlayerPrefs.SetInt(SERVER_CHANNEL, serverChannel);
			SendEvent();
		}
	}

	public GameNetworkController(MonoBehaviour behaviour, 
	                             Database database, 
	                             GameNetwork.GameEvent gameEvent)
	{
		Network         = new GameNetwork(behaviour, gameEvent);
	}

	public void Initialize(IReadOnlyDictionary<string, IReadOnlyList<GameNetwork.EndPoint>> serverList, string defaultServer)
	{
		this.serverList    = serverList;
		this.defaultServer = defaultServer;
		this.serverGroup   = PlayerPrefs.GetString(SERVER_GROUP, defaultServer);

		// A saved group no longer in the list is replaced through the setter, which saves the
		// default and raises the event.
		if (!this.serverList.ContainsKey(this.serverGroup))
			this.ServerGroup = defaultServer;

		// int.MinValue marks a missing key, so a first run saves the default channel 1 through the
		// setter.
		if (PlayerPrefs.GetInt(SERVER_CHANNEL, int.MinValue) == int.MinValue)
			this.ServerChannel = this.serverChannel;
		else
			this.serverChannel = PlayerPrefs.GetInt(SERVER_CHANNEL, this.serverChannel);

		// A one-time channel override that is consumed and deleted, and not written to
		// SERVER_CHANNEL.
		if (PlayerPrefs.HasKey(SERVER_SELECT))
		{
			this.serverChannel = PlayerPrefs.GetInt(SERVER_SELECT, this.serverChannel);
			PlayerPrefs.DeleteKey(SERVER_SELECT);
		}

		// Initialize can raise OnServerChange up to three times.
		this.SendEvent();
	}

	public void ResetLastRecvTime()
	{
		this.Network.ResetLastRecvTime();
	}

	public void Disconnect()
	{
		this.Network.Disconnect();
	}

	public void Cleanup()
	{
		this.Network.CleanupConnector();
	}
	public DelegateReceiver GetReceiver() => Network.GetReceiver();

	public void ConnectToLogin(Action<bool> result, bool ignore_dialog = true)
	{
		// Appended to the multicast delegate, so the caller's handler runs before the success
		// report.
		result += delegate(bool boolean)
		          {
			          if (boolean)
			          {
				          GameFirebase.LoginSuccess();
			          }
		          };
		// Throws if ServerGroup is not a key of serverList or the channel is outside that group's
		// list.
		this.Network.ConnectToLogin(this.serverList[this.ServerGroup][this.ServerChannel], result, ignore_dialog);
	}

	private void SendEvent() => this.OnServerChange?.Invoke(this.ServerGroup, this.serverChannel);
}

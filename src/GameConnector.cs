/*
 * Wraps a packet client for one game connection. The nested Listener forwards the client's error,
 * connect, loss and packet events to private handlers, which update a connected flag and a
 * last-receive timestamp and then call the owner's callbacks. Packets are dispatched through
 * ApiTranslator to the DelegateReceiver. After Cleanup, later events no longer reach the owner or
 * the receiver.
 */
using System;
using UnityEngine;

public class GameConnector
{

	private readonly Pritaza.PacketClient _Client;
	private bool _Connected;
	private DelegateReceiver _Receiver;
	/// <summary>
	/// Unix time in seconds, refreshed on connection establishment and on every packet that reaches
	/// a non-null receiver.
	/// </summary>
	private long _LastRecvTime;

	private Action<GameConnector> OnEstablish;
	private Action<bool, GameConnector> OnLost;
	private Action<GameConnector> OnError;

	public Pritaza.PacketClient GetClient()
	{
		return _Client;
	}



	public bool Connected()
	{
		return _Connected;
	}

	public long GetLastRecvTime()
	{
		return _LastRecvTime;
	}

	public void ResetLastRecvTime()
	{
		_LastRecvTime = DateTimeOffset.Now.ToUnixTimeSeconds();
	}

	public GameConnector(Pritaza.PacketClient client, DelegateReceiver receiver, Action<GameConnector> on_established,
		Action<bool, GameConnector> on_lost, Action<GameConnector> on_error)
	{

		OnEstablish = on_established;
		OnLost = on_lost;
		OnError = on_error;

		_Client = client;

		// The listener keeps a reference back to this connector, so every client event runs
		// through the private handlers below.
		_Client.SetListener(new Listener(this));
		_Receiver = receiver;

	}

	public void Connect()
	{
		_Client.Connect();
	}

	public void Send(Pritaza.PacketWriter packet)
	{
		_Client.Send(packet);
	}

	public void Logout()
	{
		// Cleared before Close so that the following OnConnectionLost sees a disconnected state
		// and reports a logout.
		_Connected = false;
		_Client.Close();
	}

	public void Cleanup()
	{
		OnEstablish = null;
		OnLost = null;
		OnError = null;
		_Receiver = null;
	}

	private void OnConnectionError()
	{
		_Connected = false;
		OnError?.Invoke(this);
	}

	private void OnConnectionEstablished()
	{
		ResetLastRecvTime();
		_Connected = true;
		OnEstablish?.Invoke(this);
	}

	private void OnConnectionLost()
	{
		// True when the loss follows Logout or an error, since both already cleared _Connected;
		// false when a live connection drops.
		var logout = !_Connected;
		_Connected = false;
		OnLost?.Invoke(logout, this);
	}

	private void OnPacketReceived(Pritaza.PacketReader reader)
	{
		// After Cleanup the receiver is null, so packets are dropped and the timestamp is left
		// unchanged.
		if (_Receiver == null) return;

		ResetLastRecvTime();

		try
		{
			ApiTranslator.DispatchPacket(_Receiver, reader);
		}
		catch (Exception ex)
		{
			// Dispatch exceptions are logged and swallowed, so they do not propagate back into the
			// client's receive callback.
			Debug.LogException(ex);
		}
	}

	private class Listener : Pritaza.PacketClientListener
	{

		private readonly GameConnector _Connector;

		public Listener(GameConnector connector)
		{
			_Connector = connector;
		}

		public void OnConnectionError()
		{
			_Connector.OnConnectionError();
		}

		public void OnConnectionEstablished()
		{
			_Connector.OnConnectionEstablished();
		}

		public void OnConnectionLost()
		{
			_Connector.OnConnectionLost();
		}

		public void OnPacketReceived(Pritaza.PacketReader reader)
		{
			_Connector.OnPacketReceived(reader);
		}
	}
}

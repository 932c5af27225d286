/*
 * Keeps one active game connection at a time. Each connect call first tears down the previous
 * connector, then builds a new GameConnector over a TCP packet client and stores one-shot success
 * and failure callbacks. The connector's established, lost and error callbacks act only when they
 * come from the current connector. A frontend connection also sends a login packet and starts a
 * PingPong whose callback asks Reconnect to retry. Errors and losses end in a retry or in dialogs
 * raised through the GameEvent hooks.
 */
using System;
using Valtanor;
using UnityEngine;

public class GameNetwork
{
	/// <summary>
	/// Immutable host and port pair from which each connector's TCP client is built.
	/// </summary>
	public class EndPoint
	{
		public string Host { get; }
		public int    Port { get; }
		
		public EndPoint(string host, int port)
		{
			Host = host;
			Port = port;
		}
	}
	
	//global event
	public class GameEvent
	{
		//reset GameDatabase, etc
		public Action OnClearGameState;
		
		//connection dialog event, UI.Block like dialog but user can't close it
		public Action OnShowConnectingDialog;
		public Action OnClearConnectingDialog;
		//error dialog
		public Action OnShowErrorDialog; //connection error
		public Action OnShowCloseDialog; //reconnect attempted but failed too many times

		/// <summary>
		/// Called without a null check in OnConnectionLost, so it must be assigned before a
		/// connection can drop with reconnect enabled.
		/// </summary>
		public Func<bool> IsAlreadyLogin;
		
		/// <summary>
		/// Read only once, when GameNetwork is constructed, so assigning a new delegate afterwards
		/// does not reach Reconnect.
		/// </summary>
		public Action OnReconnect;
	}

	public const     int              PROTOCOL_VERSION = 1;
	private readonly GameEvent        EventListener;
	/// <summary>
	/// One receiver is shared by every connector built here, so handlers registered on it stay in
	/// place when the connector is replaced.
	/// </summary>
	private readonly DelegateReceiver _Receiver = new DelegateReceiver();
	private readonly Reconnect        _Reconnect;

	private readonly MonoBehaviour _Be;
	private          GameConnector _Connector;

	/// <summary>
	/// Cleared by IgnoreReconnect and set back to true at the end of the next OnConnectionLost from
	/// the current connector, so it suppresses a single reconnect decision.
	/// </summary>
	private bool reconnect { get; set; } = true;

	private PingPong _PingPong;

	/// <summary>
	/// One-shot callbacks: each clears both fields before calling result, so one connect attempt
	/// reports a single outcome.
	/// </summary>
	private Action _OnConnectorEstablished;
	private Action _OnConnectorError;

	public DelegateReceiver GetReceiver()
	{
		return this._Receiver;
	}

	/// <summary>
	/// Create Network object. 
	/// </summary>
	/// <param name="be">Network always create by monobehaviour</param>
	/// <param name="listener">Global event class</param>
	public GameNetwork(MonoBehaviour be, GameEvent listener)
	{
		this._Be                               = be;
		this.EventListener                     = listener;
		// The current value of OnReconnect is passed here; delegates are immutable, so later field
		// changes are not seen.
		this._Reconnect                        = new Reconnect(be, this.EventListener.OnReconnect);
	}

	// LOGIN Server -> Check minimum app version
	public void ConnectToLogin(EndPoint target, Action<bool> result, bool ignore_dialog = true)
	{
		// Drops the old connector first, so its late events fail the current-connector check and
		// are ignored.
		this.CleanupConnector();

		var connector = this.NewLoginConnector(target);
		this.ConnectWithAction(connector, result, ignore_dialog);
	}

	// SERVER Server -> Send Login packet after connected
	public void ConnectToFrontend(EndPoint target, AccessToken access_token, string instance_id, Action<bool> result = null)
	{
		this.CleanupConnector();
		// Game state is cleared before connecting, even if the connection then fails.
		this.EventListener.OnClearGameState?.Invoke();

		var connector = this.NewConnector(target);
		// Passing false makes the success path clear the connecting dialog.
		this.ConnectWithAction(connector, delegate (bool r)
		                                  {
			                                  if (r)
			                                  {
				                                  NetworkHelper.SendLoginWithTokenV3((uint)PROTOCOL_VERSION,
				                                                                     access_token,
				                                                                     GameConfig.MinCompatibleClientVerion,
				                                                                     Application.version,
				                                                                     instance_id);
				                                  // Runs only after the connection succeeded and the
				                                  // login packet was sent.
				                                  this._Reconnect.Cleanup();

				                                  // A new PingPong per connection; when its callback
				                                  // fires, TryReconnect gets ConnectFailedDialog as
				                                  // its give-up handler.
				                                  this._PingPong = new PingPong(this._Be);
				                                  this._PingPong.Setup(connector,
				                                                       delegate ()
				                                                       {
					                                                       this._Reconnect.TryReconnect(this.ConnectFailedDialog);
				                                                       });
			                                  }

			                                  // Called on both outcomes; on success the login
			                                  // packet has already been sent.
			                                  result?.Invoke(r);
		                                  }, false);
	}

#region Action

	/// <summary>
	/// Registers the connector with NetworkHelper, makes it current, and arms the callbacks before
	/// Connect, so an early established or error event finds them set. ignore_dialog only governs
	/// clearing the dialog on success; the show call below runs either way.
	/// </summary>
	public void ConnectWithAction(GameConnector connector, Action<bool> result, bool ignore_dialog)
	{
		NetworkHelper.Setup(connector);

		this._Connector = connector;
		this._OnConnectorEstablished = delegate ()
		                               {
			                               this._OnConnectorEstablished = null;
			                               this._OnConnectorError       = null;
			                               if (!ignore_dialog)
			                               {
				                               this.EventListener.OnClearConnectingDialog?.Invoke();
			                               }

			                               result?.Invoke(true);
		                               };
		this._OnConnectorError = delegate ()
		                         {
			                         this._OnConnectorEstablished = null;
			                         this._OnConnectorError       = null;
			                         result?.Invoke(false);
		                         };
		this._Connector.Connect();
		this.EventListener.OnShowConnectingDialog?.Invoke();
	}

	public void Disconnect()
	{
		if (this._Connector != null)
			this._Connector.Logout();
	}

	public void ResetLastRecvTime()
	{
		if (this._Connector != null)
			this._Connector.ResetLastRecvTime();
	}

	public void OnConnectionEstablished(GameConnector connector)
	{
		Debug.Log("OnConnectionEstablished");
		// Events from a connector that has been replaced or cleaned up are dropped here.
		if (connector != this._Connector)
			return;

		this._OnConnectorEstablished?.Invoke();
	}

	public void OnConnectionError(GameConnector connector)
	{
		Debug.Log("OnConnectionError");
		if (connector != this._Connector)
			return;

		// Reports failure to the caller first, then shows an error, or keeps retrying if a
		// reconnect is underway.
		this._OnConnectorError?.Invoke();

		if (!this._Reconnect.IsReconnecting())
		{
			this.EventListener.OnClearConnectingDialog?.Invoke();
			this.EventListener.OnShowErrorDialog?.Invoke();
		}
		else
		{
			this._Reconnect.TryReconnect(this.ConnectFailedDialog);
		}

		// Nulls _Connector, so any further events from this connector are ignored.
		this.CleanupConnector();
	}

	public void OnConnectionLost(bool user_logout, GameConnector connector)
	{
		Debug.Log("OnConnectionLost");
		if (connector != this._Connector)
			return;

		// No reconnect after a user logout or after IgnoreReconnect; a player not yet logged in
		// gets the close dialog at once.
		if (!user_logout && this.reconnect)
		{
			if (this.EventListener.IsAlreadyLogin())
			{
				this._Reconnect.TryReconnect(this.ConnectFailedDialog);
			}
			else
			{
				this.ConnectFailedDialog();
			}
		}

		this.reconnect = true;
		this.CleanupConnector();
	}
	#endregion

	/// <summary>
	/// Logs out only a connector that is still connected, then releases it and any PingPong.
	/// </summary>
	public void CleanupConnector()
	{
		if (this._Connector != null)
		{
			if (this._Connector.Connected())
				this._Connector.Logout();

			this._Connector.Cleanup();
			this._Connector = null;
		}

		if ( this._PingPong != null )
		{
			this._PingPong.Cleanup();
			this._PingPong = null;
		}

		this._OnConnectorEstablished = null;
	}

	public void IgnoreReconnect()
	{
		this.reconnect = false;

	}

	/// <summary>
	/// Does nothing before a frontend login has created a PingPong or after cleanup.
	/// </summary>
	public void PingPongEnabled(bool v)
	{
		if (this._PingPong == null)
			return;

		this._PingPong.DoEnabled(v);
	}

	/// <summary>
	/// Built the same way as NewConnector; login and frontend differ only in what their callers do
	/// after connecting.
	/// </summary>
	private GameConnector NewLoginConnector(EndPoint target)
	{
		return new GameConnector(new Pritaza.TcpPacketClientV2(target.Host, target.Port),
		                                    _Receiver,
		                                    OnConnectionEstablished,
		                                    OnConnectionLost,
		                                    OnConnectionError);
	}

	private GameConnector NewConnector(EndPoint target)
	{
		return new GameConnector(new Pritaza.TcpPacketClientV2(target.Host, target.Port),
		                                    this._Receiver,
		                                    this.OnConnectionEstablished,
		                                    this.OnConnectionLost,
		                                    this.OnConnectionError);
	}

	/// <summary>
	/// Passed as the give-up handler to TryReconnect and called directly when a not-logged-in
	/// player loses the connection.
	/// </summary>
	private void ConnectFailedDialog()
	{
		this.EventListener.OnClearConnectingDialog?.Invoke();
		this.EventListener.OnShowCloseDialog?.Invoke();
	}
}

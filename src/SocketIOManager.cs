using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using WebSocketSharp;
using WebSocketSharp.Net;

/// <summary>
/// The one socket.io connection to Common.nodeJsUrl (engine.io 3 text frames over a websocket). It lives
/// across scenes, hands each incoming event to the one listener registered for its name on the main thread,
/// and works without a connection too: offline scenes register listeners and emit nothing.
/// </summary>
public class SocketIOManager : DoOnMainThread {
	static SocketIOManager m_instance;
	public static SocketIOManager instance {
		get {
			if (m_instance == null) {
				GameObject gameObj = new GameObject("SocketIOManager");
				DontDestroyOnLoad(gameObj);
				m_instance = gameObj.AddComponent<SocketIOManager>();
			}
			return m_instance;
		}
	}

	WebSocket socket;
	bool isOpen;
	Timer pingTimer;
	GameObjectEventHandler onOpen;
	Dictionary<string, GameObjectEventHandler> listeners = new Dictionary<string, GameObjectEventHandler>();

	/// <summary>
	/// Connects and calls _openCallback on _listener once the socket is open, at once when it already is.
	/// The two last names are not used.
	/// </summary>
	public void init(GameObject _listener, string _openCallback, string _errorCallback, string _closeCallback) {
		onOpen = new GameObjectEventHandler(_listener, _openCallback);
		if (isOpen) {
			_listener.SendMessage(_openCallback);
			return;
		}
		if (socket != null) return;
		connect(3);
	}

	/// <summary>
	/// Connect() throws when the server's first frame comes before it returns (WebSocketSharp's Action.BeginInvoke
	/// is not supported on .NET) and that socket delivers nothing: a new one is tried, _tries sockets in all.
	/// </summary>
	void connect(int _tries) {
		WebSocket _socket = new WebSocket(Common.nodeJsUrl);
		socket = _socket;
		_socket.Log.Output = (logData, logFile) => { };
		// Over wss the server's certificate must be valid for its host.
		if (_socket.IsSecure) _socket.SslConfiguration.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;
		_socket.OnMessage += (sender, e) => onMainThread(() => { if (socket == _socket) onMessage(e); });
		_socket.OnError += (sender, e) => onMainThread(() => { if (socket == _socket) onSocketError(); });
		_socket.OnClose += (sender, e) => onMainThread(() => { if (socket == _socket) onSocketError(); });
		new Thread(() => {
			try {
				_socket.Connect();
			} catch (System.Exception) {
				onMainThread(() => {
					if (socket != _socket) return;
					if (_tries > 1) {
						close();
						connect(_tries - 1);
					} else {
						onSocketError();
					}
				});
			}
		}).Start();
	}

	static void onMainThread(System.Action _action) {
		lock (ExecuteOnMainThread) {
			ExecuteOnMainThread.Enqueue(_action);
		}
	}

	void onMessage(MessageEventArgs e) {
		string data = e.Data;
		if (data.StartsWith("42")) {
			JSONObject msg = Decoder.json(e);
			GameObjectEventHandler handler;
			if (msg.list.Count > 1 && listeners.TryGetValue(msg.list[0].str, out handler) && handler.listenerGameObject != null) {
				handler.listenerGameObject.SendMessage(handler.functionNameToCall, msg.list[1]);
			}
		} else if (data.StartsWith("40")) {
			isOpen = true;
			if (onOpen.listenerGameObject != null) onOpen.listenerGameObject.SendMessage(onOpen.functionNameToCall);
		} else if (data.StartsWith("41") || data == "1") {
			onSocketError();
		} else if (data.StartsWith("0")) {
			int pingInterval = Mathf.RoundToInt(Decoder.json(e).GetField("pingInterval").n);
			WebSocket _socket = socket;
			pingTimer = new Timer(state => { if (_socket.ReadyState == WebSocketState.Open) _socket.Send("2"); }, null, pingInterval, pingInterval);
		}
	}

	void onSocketError() {
		close();
		Common.hasSocketError = true;
		if (ActivityIndicator.m_instance != null) ActivityIndicator.m_instance.disappear();
		MessageDialog.instance().setTexts(Lang.getText("DISCONNECTED_FROM_SERVER"), Lang.getText("OK"), string.Empty).setOnOkEvent(onCloseDialogOkClicked());
	}

	/// <summary>
	/// Runs on the dialog, which destroys itself soon after: the work is done before the first yield.
	/// </summary>
	public IEnumerator onCloseDialogOkClicked() {
		Common.userLoggedIn = false;
		Common.hasSocketError = false;
		close();
		SceneTransitions.LoadScene("MenuScene");
		yield return null;
	}

	/// <summary>
	/// One listener per event name; adding the name again replaces it.
	/// </summary>
	public void addMessageListener(string _eventName, GameObject _target, string _methodName) {
		listeners[_eventName] = new GameObjectEventHandler(_target, _methodName);
	}

	public void removeMessageListener(string _eventName) {
		listeners.Remove(_eventName);
	}

	public void emit(string _eventName, JSONObject _data) {
		if (isOpen) socket.Send("42[\"" + _eventName + "\"," + _data.ToString() + "]");
	}

	/// <summary>
	/// Closes on purpose: no error is shown and the listeners stay.
	/// </summary>
	public void close() {
		WebSocket _socket = socket;
		socket = null;
		isOpen = false;
		if (pingTimer != null) pingTimer.Dispose();
		pingTimer = null;
		if (_socket != null) new Thread(() => _socket.Close()).Start();
	}
}

public class GameObjectEventHandler {

	public GameObject listenerGameObject;
	public string functionNameToCall;

	public GameObjectEventHandler( GameObject _go, string _fname ) {
		listenerGameObject = _go;
		functionNameToCall = _fname;
	}
}

public class Decoder : System.Object
{
	public Decoder () {	}
	
	/// <summary>
	/// Drops an optional "/name," prefix and the leading digits, then parses what is left.
	/// Example: 42["a",1] gives ["a",1]. Input of two characters or fewer yields an empty object.
	/// </summary>
	public static JSONObject json(MessageEventArgs e)
	{
		try {

			string data = e.Data;
			int n = 0;
			JSONObject j = new JSONObject();
			
			if (data.Length > 2) {
				if(data[n+1] == '/')
				{
					var temps = new System.Text.StringBuilder();
					while(n < data.Length-1 && data[++n] != ',')
					{
						temps.Append(data[n]);	
					}	
				}
				
				if(data[n+1] != ' ' && char.IsNumber(data[n+1])) {

					var temps = new System.Text.StringBuilder();
					while(n < data.Length-1) {
						char c = data[++n];
						if(char.IsNumber(c)) {
							temps.Append(c);
						} else {
							n--;
							break;
						}
					}
				}
				
				if(++n < data.Length-1) {
					try {
						j = new JSONObject(data.Substring(n));
					}
					catch (System.Exception ex) {
						Debug.LogException(ex);
					}
				}
			}
			return j;
		} catch ( System.Exception ex ) {
			// A failed decode is logged and returns an empty object, as a failed parse does.
			Debug.LogException(ex);
			return new JSONObject();
		}
		
	} //End decoder
}

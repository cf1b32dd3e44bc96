/*
 * Wraps a SmartFoxServer 2X client in one persistent component that connects, logs in, joins rooms
 * and sends extension requests, turning server events into delegate callbacks for other scripts.
 * InitSmartFox must run before Connect or any request, since they all use the static sfs client it
 * creates. With ThreadSafeMode on, events queue until FixedUpdate calls ProcessEvents, so handlers
 * run on the main thread. Failed or lost connections set canAttempt, and Update then rebuilds the
 * client and reconnects after a short wait while the retry count stays below MAX_RETRY_ATTEMPTS.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;

namespace Aptitude {

public class SFSConnect : MonoBehaviour {

	string defaultHost;
	string defaultZone;
	int defaultTcpPort;
	/// <summary>
	/// With a limit of 2, the first connection failure triggers an automatic retry and the second
	/// reports failure through onConnection(false).
	/// </summary>
	private static int MAX_RETRY_ATTEMPTS = 2;
	/// <summary>
	/// Counted in whole seconds: Update increments reconnectCounter each time timeLeft runs out and
	/// reconnects when the counter reaches this value.
	/// </summary>
	private static int RECONNECT_WAIT_TIME = 3;
	float timeLeft = 1f;
	private static SFSConnect mInstance = null;
	private static SmartFox sfs;
	public System.Action<bool> onConnection;		//  bool: connection successful
	public System.Action<string> onConnectionLost;	//  string: connectionlost -message
	public System.Action<int> onPingPong;			//  int: lag value
	public System.Action onLoginSuccess;
	public System.Action<string, string> onLoginError;
	public System.Action onLogout;
	public System.Action<string> onRoomJoined;
	public System.Action<string> onRoomJoinError;
	public System.Action onUDPInitSuccess;
	public System.Action<string> onUDPInitFailure;
	public System.Action onUserLeaveRoom;			//  userleaveroom
	public System.Action<string,string,string> onUserDataReceived;	// string : username, string: chipBalance, string: rooms in Json format
	public System.Action<string,ISFSObject> onExtensionResponse;  // string: command, ISFSObject: data

	private ConfigData cfg;

	/// <summary>
	/// Defaults are captured here and copied into cfg only in Awake, so later changes to serverHost
	/// do not reach cfg.
	/// </summary>
	public SFSConnect()
	{
		defaultHost = GameController.serverHost;
		defaultZone = "GamingSSPHP";
		defaultTcpPort = 9938;
	}



	/// <summary>
	/// Lazily finds the first SFSConnect in the loaded scenes and caches it; it returns null if
	/// none exists.
	/// </summary>
	public static SFSConnect Instance {
		get {
			if(mInstance == null)
			{
				mInstance =  FindObjectOfType<SFSConnect>();

			}
			return mInstance;
		}
	}



	/// <summary>
	/// Requires InitSmartFox to have run, since it reads the static client.
	/// </summary>
	public User GetUserById(int userId)
	{
		return sfs.UserManager.GetUserById( userId );
	}

	double conAttemptStartTime;
	double conAttemptEndTime;
	bool slowInternetConnectivity;
	public bool IsSlowInternetConnectivity
	{
		get{
			return slowInternetConnectivity;
		}
	}

	public static bool IsInitialized
	{
		get {
			return sfs != null;
		}
	}

	public static bool IsConnected
	{
		get {
			return sfs != null && sfs.IsConnected;
		}
	}



	void Awake ()
	{	    // Make sure we don't destroy this GameObject as we load new Scenes	    
		// Keeps this component, and with it the shared client, alive across scene loads.
		DontDestroyOnLoad( gameObject );

		cfg = new ConfigData();
		cfg.Host = defaultHost;
		cfg.Port = defaultTcpPort;
		cfg.Zone = defaultZone;
		cfg.Debug = false;
		cfg.UseBlueBox = false;

	}

	public void Connect()
	{
		// This start time is compared in OnConnection to flag slow connectivity.
		conAttemptStartTime = Time.time;
		sfs.Connect(cfg);

	}

	int noOfRetryAttempts = 0;
	int reconnectCounter = 0;
	public void InitSmartFox ()
	{
		// Detaches listeners from any previous client so its late events cannot reach these
		// handlers after it is replaced.
		if( sfs != null)
		{
			sfs.RemoveAllEventListeners();
			sfs = null;
		}
		
		// Initialize SFS2X client and add listeners
		// Uses the UnityThreadSafeMode
		sfs = new SmartFox();
		sfs.ThreadSafeMode = true;



		// Add Event Listeners
		sfs.AddEventListener(SFSEvent.CONFIG_LOAD_SUCCESS, OnConfigFileLoaded);
		sfs.AddEventListener(SFSEvent.CONFIG_LOAD_FAILURE, OnConfigFileLoadFailed);
		sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);

		sfs.AddEventListener (SFSEvent.CONNECTION, OnConnection);
		sfs.AddEventListener (SFSEvent.CONNECTION_LOST,OnConnectionLost);

		sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
		sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
		sfs.AddEventListener(SFSEvent.LOGOUT, OnLogout);
		
		sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);

		sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
		sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);

		sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		// Registers readable messages for these login error codes in the shared SFSErrorCodes
		// table.
		SFSErrorCodes.SetErrorMessage(200, "Empty username or password..");
		SFSErrorCodes.SetErrorMessage(201, "Incorrect pasword");
		SFSErrorCodes.SetErrorMessage(202, "Invalid Username");
		SFSErrorCodes.SetErrorMessage(203, "User already logged In");
		SFSErrorCodes.SetErrorMessage(204, "Upgrade Game to latest version");
		SFSErrorCodes.SetErrorMessage(206, "Need Authentication");
		SFSErrorCodes.SetErrorMessage(207, "Network error");



	}
	private void OnConnection( BaseEvent evt )
	{
		
		conAttemptEndTime = Time.time;
		if( (bool)evt.Params[ "success" ] )
		{
			noOfRetryAttempts = 0;
			canAttempt = false;
			// The flag is sticky: once any successful attempt takes 8 seconds or more, it stays
			// true for the component's lifetime.
			slowInternetConnectivity |= (conAttemptEndTime - conAttemptStartTime) >= 8;
			if (onConnection != null){
				onConnection(true);
			}
		}
		else
		{
			timeLeft = 1f;
			// Example with the limit of 2: the first failure makes the count 1, shows the retry
			// panel and arms Update; the next failure makes it 2 and reports false.
			noOfRetryAttempts++;
			if( noOfRetryAttempts < MAX_RETRY_ATTEMPTS ){
				UIManager.Instance.EnablePanel(PanelType.RetryConnection, true);
				canAttempt = true;
			}
			else{
				if (onConnection != null){
					onConnection(false);
				}
			}
		}
	}

	
	private void OnConnectionLost( BaseEvent evt )
	{
		Debug.Log ("Connection Lost");
		// The count is shared with connection failures and resets only on a successful connect, so
		// after a loss just one automatic reconnect is tried before onConnection(false).
		noOfRetryAttempts++;
		if( noOfRetryAttempts < MAX_RETRY_ATTEMPTS )
		{
			canAttempt = true;
		}
		timeLeft = 1f;
		if (onConnectionLost != null) {
			string reason = (string)evt.Params[ "reason" ];
			onConnectionLost ("Connection was lost; reason is: " + reason);
		}
		
	}
	
	private void OnPingPong( BaseEvent evt )
	{
		if (onPingPong != null) {
			onPingPong ((int)evt.Params ["lagValue"]);
		}
	}
	private void OnLogin( BaseEvent evt )
	{
		Debug.Log ("OnLogin Success");
		if (onLoginSuccess != null) {
			onLoginSuccess();
		}
		// Lag monitoring starts only after login, with a 10-second interval; its results arrive
		// through OnPingPong.
		sfs.EnableLagMonitor (true, 10);
	}
	private void OnLoginError( BaseEvent evt )
	{
		Debug.Log ("OnLogin Error");
		if (onLoginError != null) {
			// The error code is passed on as text alongside the message, which for the codes
			// registered in InitSmartFox is the custom text.
			string errorCode = evt.Params [ "errorCode" ].ToString();
			onLoginError ((string)evt.Params ["errorMessage"], errorCode);
		}
	}
	private void OnLogout( BaseEvent evt )
	{
		if(onLogout != null)
		{
			onLogout();
		}
	}


	// Room Events
	private void OnRoomJoin( BaseEvent evt )
	{
		// Cancelling before scheduling keeps a single 120-second keep-alive timer across repeated
		// joins.
		CancelInvoke("SendNeverExpireSessionRequest");
		InvokeRepeating("SendNeverExpireSessionRequest", 120f, 120f);

		Room room = (Room)evt.Params[ "room" ];
		Debug.Log ("Room join succes " + room.Name);
		// Non-game rooms raise onUDPInitSuccess whether or not UDP is initialised, because both
		// branches below do the same thing.
		if( room.IsGame )
		{
			// Start Game in Specific Scene
			if( onRoomJoined != null )
			{
				onRoomJoined( room.Name );
			}
		}
		else if( !sfs.UdpInited )
		{
			if (onUDPInitSuccess != null) {
				onUDPInitSuccess();
			}
		}
		else
		{
			if( onUDPInitSuccess != null )
			{
				onUDPInitSuccess();
			}
		}
	}
	
	private void OnRoomJoinError( BaseEvent evt )
	{
		if (onRoomJoinError != null) {
			onRoomJoinError("Room join failed: " + (string)evt.Params ["errorMessage"]);
		}

	}



	
	private void OnUserLeaveRoom( BaseEvent evt )
	{
		Room room = (Room)evt.Params[ "room" ];
		User user = (User)evt.Params[ "user" ];

		// Only the local user leaving a game room is reported; exits by other users are ignored.
		if( room.IsGame && user.IsItMe )
		{
			if (onUserLeaveRoom != null) {
				onUserLeaveRoom();
			}
		}
	}
	
	private void OnUserVarUpdate( BaseEvent evt )
	{
		string username = string.Empty;
		string chipBalance = string.Empty;
		string rooms = string.Empty;
		
		SFSUser user = (SFSUser)evt.Params[ "user" ];

		List<UserVariable> lstVariables = user.GetVariables();
		// Variables that are absent stay empty strings; if a name repeats, the last value wins.
		foreach( UserVariable var in lstVariables )
		{
			if( var.Name == "name"){
				username = var.GetStringValue();
			}
			if (var.Name == "rooms"){
				rooms = var.GetStringValue();
			}
			if (var.Name == "balance"){
				chipBalance = var.GetStringValue();
			}

		}
		if (onUserDataReceived != null) {
			onUserDataReceived (username, chipBalance, rooms);
		}
		
	}

	private void OnExtensionResponse( BaseEvent evt )
	{
		string cmd = (string)evt.Params[ "cmd" ];
		ISFSObject data = (SFSObject)evt.Params[ "params" ];
		// Listeners see every command before the built-in popup handling below runs.
		if(onExtensionResponse != null)
		{
			onExtensionResponse(cmd, data);
		}
		
		switch( cmd )
		{
			case "password_change_invalid":
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_INVALID);
				break;
			case "password_change_success":

				UIManager.Instance.passwordChangePanel.SetActive(false);
				UIManager.Instance.ShowPopup(	PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_MSG);
				break;
			// A join_room response is treated as a refusal: it shows the not-authorized popup and
			// logs the server's error code.
			case "join_room":
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.NOT_AUTHORIZED);
				Debug.Log("room join failed "+data.GetLong("error_code"));
				break;
		}
	}






	
	/// <summary>
	/// Config File Checks
	/// </summary>
	/// <param name="evt">Evt.</param>
	/// 
	private void OnConfigFileLoaded(BaseEvent evt)
	{
		Debug.Log ("Config File Found ");
		// Loading a config file restarts the timing used for the slow-connectivity check.
		conAttemptStartTime = Time.time;

	}
	
	private void OnConfigFileLoadFailed(BaseEvent evt)
	{
		Debug.Log ("Config File Not Found");
	}
	

	#region Requests
	public void SendExtensionRequest(string cmd, ISFSObject requestData)
	{
		Room lastJoinedRoom = sfs.LastJoinedRoom;
		// Targets the last joined room, which is null before any join.
		ExtensionRequest request = new ExtensionRequest(cmd, requestData, lastJoinedRoom, false);
		sfs.Send(request);
	}
	
	public void JoinRoom( string roomName )
	{
		Debug.Log ("roomName: "+roomName);
		ISFSObject data = new SFSObject();
		data.PutText("room_name", roomName);
		data.PutText("game_version", Application.version);
		data.PutText("game_type", "D");
		// Joining goes through the join_room extension command; a refusal comes back as a
		// join_room extension response handled in OnExtensionResponse.
		SendExtensionRequest("join_room", data);
	}

	private void SendNeverExpireSessionRequest()
	{
		// Sends the dummy command only while connected and inside a game room, so non-game rooms
		// get no keep-alive traffic.
		if( sfs.IsConnected )
		{
			Room room = sfs.LastJoinedRoom;
			if( room != null )
			{
				if( room.IsGame )
				{
					SendExtensionRequest("dummy", new SFSObject());
				}
			}
		}
	}
	
	public void SendLoginRequest(string username, string password)
	{
		ISFSObject data = new SFSObject();
		data.PutText ("room_name", "TC1");
		data.PutText ("game_version", Application.version);
		data.PutText ("mac_address", SystemInfo.deviceUniqueIdentifier);
		data.PutText ("device_type", "D");
		// Logs into the client's current zone and sends the version and device identifier fields
		// in the login payload.
		sfs.Send(new LoginRequest( username, password, sfs.CurrentZone, data));
	}
	
	public void SendLogoutRequest()
	{
		sfs.Send( new LogoutRequest() );
	}

	#endregion

	void FixedUpdate ()
	{
		// Dispatches events queued by the thread-safe client; without this call no handler in this
		// class would run.
		if( sfs != null )
			sfs.ProcessEvents();
	}

	bool canAttempt = false;
	void Update()
	{
		// Reconnects only when a client exists, is neither connected nor connecting, and a failure
		// or loss has armed canAttempt.
		if( IsInitialized && !IsConnected && !sfs.IsConnecting && canAttempt)
		{
			timeLeft -= Time.deltaTime;

			if( timeLeft < 0 ){
				timeLeft = 1f;
				reconnectCounter ++;
				// Example: timeLeft runs out about once a second, so the third run-out, roughly
				// three seconds after arming, rebuilds the client and connects.
				if( reconnectCounter == RECONNECT_WAIT_TIME )
				{
					reconnectCounter = 0;
					canAttempt = false;
					InitSmartFox();
					Connect();
				}
			}
		}
	}

	public void OnApplicationQuit()
	{
		if( IsConnected )
		{
			// Listeners are removed first so the disconnect does not fire OnConnectionLost during
			// shutdown.
			sfs.RemoveAllEventListeners();
			sfs.Disconnect ();
			Debug.Log("disconnected");
		}
	}
}

}

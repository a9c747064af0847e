/*
 * Keeps one SimpleFirebaseUnity database connection alive across scenes, writes users, scores and
 * statistics to it, and reads leaderboards back. Start picks the database from Config.version and
 * subscribes a handler to each success and failure event, so the write and read methods can only
 * be used after Start has run. The write methods build nested dictionaries keyed by a user key and
 * send them with UpdateValue or Push under a fixed child node. Reads go through GetValue, and
 * their results arrive later in GetOKHandler, which passes score data on to LeaderboardUI. A
 * successful push triggers a second write that gives the new entry a server timestamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleFirebaseUnity;
public class FirebaseController : Singleton<FirebaseController>
{
	/// <summary>
	/// Set only in Start; every request goes through child references made from this root.
	/// </summary>
	Firebase firebase;
	private void Awake()
	{
		// Only the registered Instance is kept: any other copy destroys its own GameObject at
		// once, and the kept one survives scene loads.
		if (Instance != this)
			DestroyImmediate(gameObject);
		else
			DontDestroyOnLoad(gameObject);
	}
	void Start()
	{
		// Each version points at its own database with its own auth string.
		switch(Config.version)
        {
            case Version.Bradenex:
                firebase = Firebase.CreateNew("game-one.example/", "FIREBASE_AUTH_SECRET_1");
                break;
            case Version.RENTEVAN:
                firebase = Firebase.CreateNew("game-two.example/", "FIREBASE_AUTH_SECRET_2");
                break;
        }
		// listen to all events, defined below
		firebase.OnGetSuccess += GetOKHandler;
		firebase.OnGetFailed += GetFailHandler;
		firebase.OnSetSuccess += SetOKHandler;
		firebase.OnSetFailed += SetFailHandler;
		firebase.OnUpdateSuccess += UpdateOKHandler;
		firebase.OnUpdateFailed += UpdateFailHandler;
		firebase.OnPushSuccess += PushOKHandler;
		firebase.OnPushFailed += PushFailHandler;
		firebase.OnDeleteSuccess += DelOKHandler;
		firebase.OnDeleteFailed += DelFailHandler;
	}

	// These functions are called whenever get/set/update/push/delete success/fail events are emitted.
	void GetOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		DebugLog("[OK] Get from key: <" + sender.FullKey + ">");
		DebugLog("[OK] Raw Json: " + snapshot.RawJson);

        // The snapshot root is read as a map from child key to entry, such as push IDs mapped to
        // score entries.
        var dict = snapshot.Value<Dictionary<string, object>>();

		// Only reads of the two score nodes go to the leaderboard; results for any other key are
		// logged and go no further.
		if(sender.Key=="scores" || sender.Key=="crossbar-challenge")
			Singleton<LeaderboardUI>.Instance.ReceiveData(dict);
    }
	void GetFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] Get from key: <" + sender.FullKey + ">,  " + err.Message + " (" + (int)err.Status + ")");
	}
	void SetOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		DebugLog("[OK] Set from key: <" + sender.FullKey + ">");
	}
	void SetFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] Set from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
	}
	void UpdateOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		DebugLog("[OK] Update from key: <" + sender.FullKey + ">");
	}
	void UpdateFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] Update from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
	}
	void DelOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		DebugLog("[OK] Del from key: <" + sender.FullKey + ">");
	}
	void DelFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] Del from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
	}
	void PushOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		// A push reply holds the generated child key under "name". That key addresses the entry
		// just created so it can get a "timestamp" field, which the date-range ReadScores query
		// filters on. A reply without "name" throws KeyNotFoundException here.
		var dict = snapshot.Value<Dictionary<string, object>>();
		sender.Child(dict["name"].ToString(), false).SetTimeStamp("timestamp");

		DebugLog("[OK] Push from key: <" + sender.FullKey + ">");
	}
	void PushFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] Push from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");
	}


	void GetRulesOKHandler(Firebase sender, DataSnapshot snapshot)
	{
		DebugLog("[OK] GetRules");
		DebugLog("[OK] Raw Json: " + snapshot.RawJson);
	}
	void GetRulesFailHandler(Firebase sender, FirebaseError err)
	{
		DebugError("[ERR] GetRules,  " + err.Message + " (" + (int)err.Status + ")");
	}
	/// <summary>
	/// Reads a stored timestamp as a long and converts it with the library helper, for logging
	/// only.
	/// </summary>
	void GetTimeStamp(Firebase sender, DataSnapshot snapshot)
	{
		long timestamp = snapshot.Value<long>();

		//convert timestamp back to the DateTime
		DateTime dt = Firebase.TimeStampToDateTime(timestamp);

		DebugLog("[OK] Get on timestamp key: <" + sender.FullKey + ">");
		DebugLog("Date: " + timestamp + " --> " + dt.ToString());
	}

	void DebugLog(string str) { }
	void DebugWarning(string str) { }
	void DebugError(string str) { }

    public void CreateUser(string username, string email, bool registered = false)
    {
        switch(Config.version)
        {
            case Version.Bradenex:
                if (email != string.Empty && username != string.Empty)
                {
                    var userData = new Dictionary<string, object>();
                    var parentData = new Dictionary<string, object>();
                    email = email.ToLower();
                    userData.Add("email", email);
                    userData.Add("name", username);
                    // Only the Bradenex record carries the registered flag.
                    userData.Add("registeredUser", registered);
                    var data = System.Text.Encoding.UTF8.GetBytes(email);
                    var encodedEmail = Convert.ToBase64String(data);
                    parentData.Add(encodedEmail, userData);
                    firebase.Child("users", true).UpdateValue(parentData);
                }
                break;

            case Version.RENTEVAN:
                if (email != string.Empty && username != string.Empty)
                {
                    var userData = new Dictionary<string, object>();
                    var parentData = new Dictionary<string, object>();
                    email = email.ToLower();
                    userData.Add("email", email);
                    userData.Add("name", username);
                    var data = System.Text.Encoding.UTF8.GetBytes(email);
                    var encodedEmail = Convert.ToBase64String(data);
                    parentData.Add(encodedEmail, userData);
                    firebase.Child("users", true).UpdateValue(parentData);
                }
                break;
        }
    }

    /// <summary>
    /// Only Bradenex pushes from here, adding a new auto-keyed entry under scores; any other
    /// version just logs. An empty email or name, or a score of zero or less, sends nothing. The
    /// stored email keeps its letter case, unlike the users key.
    /// </summary>
    public void AddScore(string username, string email, int score)
    {
        switch(Config.version)
        {
            case Version.Bradenex:
            if (email != string.Empty && username != string.Empty && score > 0)
            {
                var data = new Dictionary<string, object>();
                data.Add("email", email);
                data.Add("name", username);
                data.Add("score", score);
                // Push triggers PushOKHandler, which adds the timestamp that the date-range
                // ReadScores query needs.
                firebase.Child("scores", true).Push(data);
            }
            break;

            default:
            Debug.Log("Wrong add score!");
            break;
        }
	}

    /// <summary>
    /// Facebook form of user creation, only for RENTEVAN with an active Facebook login. The
    /// Facebook ID is used as the users key as it stands, so these records sit beside the
    /// email-keyed ones.
    /// </summary>
    public void CreateUser ( string facebookID, string username, string email)
    {
        if ( Config.version == Version.RENTEVAN && FacebookController.isLoggedIn)
        {
            var userData     = new Dictionary<string, object>();
            var parentData   = new Dictionary<string, object>();
            email            = email.ToLower();
            userData.Add( "id", facebookID);
            userData.Add( "email", email);
            userData.Add( "name", username);
            
            parentData.Add( facebookID, userData );
            firebase.Child( "users", true).UpdateValue( parentData);
        }
    }
    
    /// <summary>
    /// RENTEVAN score submission that reads identity from Options. The id is the Facebook ID when
    /// that login is active, otherwise the email when logged in by email, otherwise the entry has
    /// no id at all. A score of zero or less is not pushed.
    /// </summary>
    public void AddScore(int score)
    {
        switch(Config.version)
        {
            case Version.RENTEVAN:
                var data = new Dictionary<string, object>();
                if (FacebookController.isLoggedIn)
                    data.Add("id", Options.facebookID);
                else if (Options.isLoggedIn)
                    data.Add("id", Options.emailAddress);


                data.Add("name", Options.name);
                data.Add("score", score);

                // The target node follows GameController.mode, so normal games and the crossbar
                // challenge keep separate boards.
                var gameMode = (GameController.mode == GameModes.Normal) ? "scores" : "crossbar-challenge";
                if (score > 0)
                    firebase.Child(gameMode, true).Push(data);
                break;

            default:
                Debug.Log("Wrong add score!");
                break;
        }
	}

    /// <summary>
    /// Writes the Statistics totals under statistics, keyed like the user record: the Facebook ID
    /// as it stands, otherwise the Base64 of the email. RENTEVAN does not lower-case the email here
    /// while its CreateUser does. So for RENTEVAN the two keys match only when the stored address
    /// is already lower case.
    /// </summary>
    public void UpdateStatistics()
    {
        //only update if logged in
        if(Options.isLoggedIn)
        {
            var userData = new Dictionary<string, object>();
			var parentData = new Dictionary<string, object>();

            string id = string.Empty;
            string key = string.Empty;
            switch(Config.version)
            {
                case Version.RENTEVAN:
                    if(FacebookController.isLoggedIn)
                    {
                        id = Options.facebookID;
                        key = id;
                    }
                    else
                    {
                        id = Options.emailAddress;
                        var data = System.Text.Encoding.UTF8.GetBytes(id);
                        key = Convert.ToBase64String(data);
                    }
                    break;

                case Version.Bradenex:
                    id = Options.emailAddress.ToLower();
                    var emailData = System.Text.Encoding.UTF8.GetBytes(id);
                    key = Convert.ToBase64String(emailData);
                break;
            }

            userData.Add("id", id);
            userData.Add("GamesPlayed", Statistics.gamesPlayed);
            userData.Add("ShotsTaken", Statistics.shotsTaken);
            userData.Add("Goals", Statistics.goals);
            userData.Add("Misses", Statistics.misses);
            userData.Add("HighestScore", Statistics.highestScore);
            userData.Add("TimeInGame", Statistics.timeInGame);
			parentData.Add(key, userData);
			// UpdateValue merges this one user key, leaving other users' statistics untouched.
			firebase.Child("statistics", true).UpdateValue(parentData);
        }
    }
    
    /// <summary>
    /// Ordering by score and taking the last limitTo entries keeps the highest scores; for example,
    /// ReadScores(10) asks for the ten highest. The result comes back through GetOKHandler, not as
    /// a return value.
    /// </summary>
    public void ReadScores(int limitTo = 1000, GameModes mode = GameModes.Normal)
    {
		// If asking for the N Higest Values
        string gameMode = (mode == GameModes.Normal) ? "scores" : "crossbar-challenge";
        firebase.Child(gameMode, true).GetValue(FirebaseParam.Empty.OrderByChild("score").LimitToLast(limitTo));
	}

	/// <summary>
	/// Read Scores in a dateTime range. Needs to have an DateTime property "timestamp" in firebase
	/// </summary>
	/// <param name="startAt">Start at.</param>
	/// <param name="endAt">End at.</param>
	public void ReadScores(DateTime startAt, DateTime endAt, GameModes mode = GameModes.Normal)
	{
		// Both bounds go through the same library conversion used by SetTimeStamp, so they compare
		// with the stored timestamp values.
		double startAtStamp = Firebase.DateTimeToTimeStamp(startAt);
		double endAtStamp = Firebase.DateTimeToTimeStamp(endAt);
        string gameMode = (mode == GameModes.Normal) ? "scores" : "crossbar-challenge";
		// This query gets all scores whose timestamp value is inside the timestamp interval.
		firebase.Child(gameMode, true).GetValue(FirebaseParam.Empty.OrderByChild("timestamp").StartAt(startAtStamp).EndAt(endAtStamp));
	}
}

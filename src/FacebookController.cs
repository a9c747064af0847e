/*
 * Wraps the Facebook SDK for RENTEVAN builds. One persistent instance initialises the SDK and
 * toggles login and logout. After login it fetches the player's profile, and HandleMe stores it in
 * Options and passes it to FirebaseController.CreateUser. Share sends the score as an app request.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FacebookController : Singleton<FacebookController>
{

	static List<string> _friends;

	public static bool isLoggedIn {
		get {
			return FB.IsLoggedIn;
		}
	}

	public static List<string> friends {
		get {
			// A logged-out caller gets a new empty list instead of the cached one. While logged in
			// but before a profile arrives, the cached value may still be null.
			return (isLoggedIn) ? _friends : new List<string> ();
		} 
	
	}

	void Awake ()
	{
		//hide on pc
		if (this != Singleton<FacebookController>.Instance || Config.version == Version.PC) {
			// Duplicate instances and PC builds remove themselves at once; the surviving instance
			// lasts across scene loads.
			DestroyImmediate (gameObject);
			return;
		} 
		DontDestroyOnLoad (gameObject);

	}

    void Start()
    {
        FB.Init(null, null, null);
    }

	public string GetLogInButtonText ()
	{
		return (FB.IsLoggedIn) ? "Logout" : "Login to Facebook";
	}

	public void Login ()
	{

		if (!isLoggedIn) {
			var perms = new List<string> (){ "public_profile", "email" };
			FB.LogInWithReadPermissions (perms, HandleLogin);
		} else {
			Logout ();
		}
		
	}

	public void Share (int score)
	{
		if (isLoggedIn) {

			if (Config.version == Version.PC) {

			} else if (Config.version == Version.RENTEVAN) {
				FB.AppRequest (
					              "I just scored " + score + " goals in Parsley's Freekick Frenzy. Beat me if you can!",
					              null,
					              null,
					              null,
					              null,
					              null,
					              "Parsley's Freekick Frenzy", delegate(IAppRequestResult result) {
					Debug.Log (result.RawResult);
				});
			}

		}
	}

	void Logout ()
	{
		FB.LogOut ();
	}

	protected void ShareCallback (IShareResult result)
	{
		Debug.Log (result.RawResult);
	}

	protected void HandleLogin (IResult result)
	{

		// Any non-empty raw response, whatever its status, triggers the profile request.
		if (!string.IsNullOrEmpty (result.RawResult)) {
			//get the Player's Details
			FB.API ("me?fields=id,name,email", HttpMethod.GET, new FacebookDelegate<IGraphResult> (HandleMe), null);			
		}

	}

	protected void HandleMe (IResult result)
	{
        if (!string.IsNullOrEmpty(result.RawResult))
        {
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            // The name and id keys are required and read by indexer; email is optional and falls
            // back to an empty string.
            string name = (string)dict["name"];
            string id = (string)dict["id"];
            string email = (dict.ContainsKey("email")) ? (string)dict["email"] : string.Empty;

            Options.name = name;
            Options.facebookID = id;
            Options.emailAddress = email;

            //Firebase
            Singleton<FirebaseController>.Instance.CreateUser(Options.facebookID, Options.name, Options.emailAddress);

            object value;

            List<object> data = new List<object>();
            //Fetch Friends
            _friends = new List<string>();

            // Only the first entry of friends.data is kept, so the list holds at most one id.
            if (dict.TryGetValue("friends", out value))
            {
                var dataDict = (Dictionary<string, object>)value;
                data = (List<object>)dataDict["data"];
                if (data.Count > 0)
                {
                    var firstFriend = (Dictionary<string, object>)data[0];
                    _friends.Add((string)firstFriend["id"]);
                }
            }

        }

	}

	protected void HandleResult (IResult result)
	{
		string status = string.Empty;

		// Error is checked before cancellation, and success is reported only when neither applies
		// and a raw result exists.
		if (!string.IsNullOrEmpty (result.Error)) {
			status = "Error - Check log for details";
		} else if (result.Cancelled) {
			status = "Cancelled - Check log for details";
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			status = "Success - Check log for details";
			Debug.Log (result.RawResult);
			 
		}
		Debug.Log (status);
	}


}

using UnityEngine;
using System.Collections;
using System.Security.Cryptography; 
using System.Text;

public class PHPHandler : MonoBehaviour {
	
	private const string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
	private string newestToken = string.Empty;
	private string tokenHelper = "YOUR_TOKEN_HELPER";
	
	private static PHPHandler staticScript;
	public static System.Action<bool, string> OnGetInfo;
	public static System.Action<bool, string> OnGetScoreBoardDone;
	
	// Use this for initialization
	void Awake () {
		staticScript = this;
	}
	
	/// <summary>
	/// The saved token is reused. Only on first run is the chain seeded from the device identifier.
	/// </summary>
	void Start() {
		newestToken = PlayerData.LoadToken();
		if (string.IsNullOrEmpty(newestToken)) {
			ComputeNewToken(SystemInfo.deviceUniqueIdentifier);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void UpdateInfo(string userid, string userName, int score) {
		// All static calls go through the instance stored in Awake, so they need that instance to
		// exist and be active.
		staticScript.StartCoroutine(staticScript.IEUpdateInfo(userid, userName, score));
	}
	
	private IEnumerator IEUpdateInfo(string userid, string userName, int score) { 
		WWWForm wwwForm = new WWWForm(); // here you create a new form connection
		wwwForm.AddField("action", "update");
		wwwForm.AddField("userid", userid);
		wwwForm.AddField("username", userName);
		wwwForm.AddField("score", score);
		// Adding the security info also advances the token, so requests sent together carry
		// consecutive tokens in call order.
		AddSecurityInfo(ref wwwForm, userid);
		string url = "http://www.scoreserver.example/gbs_serverside/user.php"; // here we create the url that will be where we do our query, in this case check a player
		WWW newWWW = new WWW(url, wwwForm); // here we create a var to send the encoded information and received the data
		yield return newWWW; // we wait for the form to check the field and give us a response
		
		if(!string.IsNullOrEmpty(newWWW.error)) // if something goes wrong in the form we are going to  print it in the console. For this we look for errors
		{
			Debug.LogError("Error with updating info: " + newWWW.error);
			yield return new WaitForSeconds(5);
			// A failed update retries every 5 seconds, but only while this score is still at least
			// the saved high score. A newer, higher score stops the old retries.
			if (score >= PlayerData.LoadHighScore()) {
				UpdateInfo(userid, userName, score);
			}
		}
		else if (!newWWW.text.StartsWith("ok"))
		{
			Debug.Log("Error with updating info: " + newWWW.text);
			yield return new WaitForSeconds(5);
			if (score >= PlayerData.LoadHighScore()) {
				UpdateInfo(userid, userName, score);
			}
		}
		else // if  everything goes well, we will print the resoult of the request in console
		{
			// Success means the reply starts with "ok". Substring(2) drops that prefix.
			Debug.Log("Update Success " + newWWW.text.Substring(2));
		}
	}
	
	public static void GetScoreBoard(string userID, int score) {
		staticScript.StartCoroutine(staticScript.IEGetScoreBoard(userID, score));
	}
	
	IEnumerator IEGetScoreBoard(string userID, int score) {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("action", "get_scoreboard");	
		wwwForm.AddField("score", score);
		wwwForm.AddField("userid", userID);
		AddSecurityInfo(ref wwwForm, userID);
		string url = "http://www.scoreserver.example/gbs_serverside/user.php";
		WWW newWWW = new WWW(url, wwwForm);
		yield return newWWW;
		
		// Listeners get false with the error or reply text, or true with the reply minus its "ok"
		// prefix.
		if(!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with getting score board: " + newWWW.error);
			if (OnGetScoreBoardDone != null)
				OnGetScoreBoardDone(false, newWWW.error);
		}
		else if (!newWWW.text.StartsWith("ok")) {
			Debug.Log("Error with getting score board: " + newWWW.text);
			if (OnGetScoreBoardDone != null)
				OnGetScoreBoardDone(false, newWWW.text);
		}
		else	{
			Debug.Log("Getting score board Success" + newWWW.text);
			if (OnGetScoreBoardDone != null)
				OnGetScoreBoardDone(true, newWWW.text.Substring(2));
		}
	}
	
	public static void GetInfo(string userID) {
		staticScript.StartCoroutine(staticScript.IEGetInfo(userID));
	}
	
	private IEnumerator IEGetInfo(string userID) {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("action", "get_info");
		wwwForm.AddField("userid", userID);
		AddSecurityInfo(ref wwwForm, userID);
		string url = "http://www.scoreserver.example/gbs_serverside/user.php";
		WWW newWWW = new WWW(url, wwwForm);
		yield return newWWW;
		
		if(!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with getting score board: " + newWWW.error);
			if (OnGetInfo != null)
				OnGetInfo(false, newWWW.error);
		}
		else if (!newWWW.text.StartsWith("ok")) {
			Debug.Log("Error with getting score board: " + newWWW.text);
			if (OnGetInfo != null)
				OnGetInfo(false, newWWW.text);
		}
		else	{
			Debug.Log("Getting score board Success" + newWWW.text);
			if (OnGetInfo != null)
				OnGetInfo(true, newWWW.text.Substring(2));
		}
	}
	
	public static void FoceUpdateTopScoreTable() {
		staticScript.StartCoroutine(staticScript.IEFoceUpdateTopScoreTable());
	}
	
	/// <summary>
	/// This request carries no verifier or token and leaves the token chain unchanged.
	/// </summary>
	IEnumerator IEFoceUpdateTopScoreTable() {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("action", "force_update_topscore");	
		string url = "http://www.scoreserver.example/gbs_serverside/user.php";
		WWW newWWW = new WWW(url, wwwForm);
		yield return newWWW;
		
		if(!string.IsNullOrEmpty(newWWW.error)) {
			Debug.LogError("Error with FoceUpdateTopScoreTable: " + newWWW.error);
		}
		else if (!newWWW.text.StartsWith("ok")) {
			Debug.Log("Error with FoceUpdateTopScoreTable: " + newWWW.text);
		}
		else	{
			Debug.Log("FoceUpdateTopScoreTable Success" + newWWW.text);
		}
	}
	
	/// <summary>
	/// The verifier is the lowercase hex MD5 of the ASCII user ID, current token and secret key.
	/// After the current token is sent, the next one is computed, so no token is sent twice.
	/// </summary>
	void AddSecurityInfo(ref WWWForm wwwForm, string userID) {
		MD5 md5 = new MD5CryptoServiceProvider();
        string temp = userID + newestToken + secretKey;
        byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(temp));
        string verifier = System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		wwwForm.AddField("verifier", verifier);
		wwwForm.AddField("token", newestToken);
		ComputeNewToken(newestToken);
	}
	
	/// <summary>
	/// Each token is the lowercase hex MD5, 32 characters, of the previous token plus tokenHelper.
	/// It is saved at once so the chain survives restarts.
	/// </summary>
	void ComputeNewToken(string oldToken) {
		MD5 md5 = new MD5CryptoServiceProvider();
        byte[] nextTokenHash = md5.ComputeHash(Encoding.ASCII.GetBytes(oldToken + tokenHelper));
        newestToken = System.BitConverter.ToString(nextTokenHash).Replace("-", string.Empty).ToLower();
		PlayerData.SaveToken(newestToken);
	}
}

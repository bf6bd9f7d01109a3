/*
 * Connects UI buttons to the Soomla Profile Facebook provider. On Start it initializes the profile
 * and then polls once per frame until a login is seen, at which point it hides the logged-out
 * object and shows the logged-in one. Sign-in, sign-out, like and invite pass straight to
 * SoomlaProfile. Sharing first starts a login and waits for it before uploading the image.
 */
using UnityEngine;
using System.Collections;
using Soomla.Profile;

public class FBHolder : MonoBehaviour {

	private Provider fbProvider = Provider.FACEBOOK;

	public GameObject goLoggedIn;
	public GameObject goNotLoggedIn;

	void Start () {
		Soomla.Profile.SoomlaProfile.Initialize();
		StartCoroutine(CheckStatus());
	}
	
	/// <summary>
	/// Hides the logged-in object at once; goNotLoggedIn stays visible, and the loop keeps yielding
	/// every frame, until IsLoggedIn becomes true.
	/// </summary>
	private IEnumerator CheckStatus() {
		goLoggedIn.SetActive(false);
        while (!SoomlaProfile.IsLoggedIn(fbProvider)) {
			Debug.Log("Waiting for facebook..");
           yield return false;
        }
		
		Debug.Log("Login success");
		goNotLoggedIn.SetActive(false);
		goLoggedIn.SetActive(true);
	}
	
	private IEnumerator DummyCheckStatus() {
        while (!SoomlaProfile.IsLoggedIn(fbProvider)) {
			Debug.Log("Waiting for facebook..");
           yield return false;
        }
		
		Debug.Log("Login success");
	}
	
	public void SignIn(){
		SoomlaProfile.Login(fbProvider, string.Empty, null);
	}
	
	public void SignOut(){
		SoomlaProfile.Logout(fbProvider);
	}
	
	public void FBLike(){
		SoomlaProfile.Like(fbProvider, "outlawracergame", null);
	}
	
	public void Share(Texture2D image, string message){
		StartCoroutine(LoginAndShareScreenshot(image, message));
	}
	
	/// <summary>
	/// SignIn is called on every share, even when a login already exists, and the upload waits one
	/// frame at a time for IsLoggedIn.
	/// </summary>
	public IEnumerator LoginAndShareScreenshot(Texture2D image, string message){
		SignIn();
		
		while(!SoomlaProfile.IsLoggedIn(fbProvider)){
			Debug.Log("waiting");
			yield return null;
		}
		
		SoomlaProfile.UploadImage( fbProvider, message, "current_screenshot.jpeg", image, string.Empty, null);
		Debug.Log("share done");
	}
	
	public void FBInvite(){
		
		SoomlaProfile.Invite(fbProvider, "testing facebook inviting : message", "testing facebook inviting : title", null, null);
	}
}

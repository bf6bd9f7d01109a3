// Stand-in for the Soomla profile SDK, a social sign-in service: it signs in at once and logs what
// each call would send. Written for this project, from the game's calls only; it uses no network.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile {
	public enum Provider {
		FACEBOOK
	}

	public class Reward {
	}

	public static class SoomlaProfile {
		static readonly HashSet<Provider> signedIn = new HashSet<Provider>();

		public static void Initialize() {
			Debug.Log("Profile stand-in: initialized");
		}

		public static void Login(Provider provider, string payload, Reward reward) {
			signedIn.Add(provider);
			Debug.Log("Profile stand-in: would sign in to " + provider + "; signed in");
		}

		public static void Logout(Provider provider) {
			signedIn.Remove(provider);
			Debug.Log("Profile stand-in: would sign out of " + provider + "; signed out");
		}

		public static bool IsLoggedIn(Provider provider) {
			return signedIn.Contains(provider);
		}

		public static void Like(Provider provider, string pageId, Reward reward) {
			Debug.Log("Profile stand-in: would like page " + pageId + " on " + provider);
		}

		public static void UploadImage(Provider provider, string message, string fileName, Texture2D image,
			string payload, Reward reward) {
			if (!IsLoggedIn(provider)) {
				Debug.Log("Profile stand-in: not signed in to " + provider + "; image not posted");
				return;
			}
			string size = image == null ? "no picture" : image.width + "x" + image.height;
			Debug.Log("Profile stand-in: would post " + fileName + " (" + size + ") to " + provider + ": " + message);
		}

		public static void Invite(Provider provider, string message, string title, string payload, Reward reward) {
			Debug.Log("Profile stand-in: would send an invite on " + provider + ": " + title + " / " + message);
		}
	}
}

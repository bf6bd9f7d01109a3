/*
 * Controls a loading overlay and the background music, and loads levels by index. Awake records
 * the runtime platform in a static field and gets the Animator and CanvasGroup. LoadLevel shows
 * the overlay, blocks raycasts, fades the music out and, after loadTime seconds, starts an async
 * level load; raycasts unblock again when the level has loaded. The music AudioSource is static,
 * so it is created only once and then shared.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour
{
	static Platform platform;

	Animator animator;
	CanvasGroup canvasGroup;
	float timeElapsed = 0;
	public float loadTime = 1;
	static AudioSource bgmAs;

	[SerializeField] string showStr, loadingStr, hideStr;
	[SerializeField] bool playBGM = false;
	float BGMVolume = 1f;
	int fadeDirection;

	public void PlayBGM(bool enable)
	{
		if (enable)
		{
			if (bgmAs == null)
			{
				LoadBGM();
			}
			Debug.Log("now playing..");
			bgmAs.Play();
			StartCoroutine(IncreaseVolume(1));
		}
		else
		{

			StartCoroutine(IncreaseVolume(-1));
		}
	}

	private void Awake()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				platform = Platform.Android;
				break;
			case RuntimePlatform.IPhonePlayer:
				platform = Platform.iOS;
				break;
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
				platform = Platform.PC;
				break;
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				platform = Platform.WEB;
				break;
		}
		animator = GetComponent<Animator>();
		canvasGroup = GetComponent<CanvasGroup>();

		canvasGroup.interactable = false;
	}

	public void ShowLoading(bool show, bool showImmediate)
	{
		if (show)
		{
			// A show with showImmediate jumps straight to the loading state and skips the show
			// animation; a 0 fade time makes each switch instant.
			if (!showImmediate)
				animator.CrossFade(showStr, 0f);
			else
				animator.CrossFade(loadingStr, 0f);
		}
		else
			animator.CrossFade(hideStr, 0f);
	}


	// Use this for initialization
	void Start()
	{
		QualitySettings.antiAliasing = 0;
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		PlayBGM(playBGM);
	}

	public static Platform GetPlatform()
	{
		return platform;
	}

	/// <summary>
	/// Steps the volume by 0.025 per frame, toward 0 or toward BGMVolume; with a BGMVolume of 1 a
	/// full fade takes 40 frames. A fade-out pauses the source when the volume reaches 0.
	/// </summary>
	IEnumerator IncreaseVolume(int value)
	{
		if (!playBGM)
			yield break;
		// A later fade the other way takes over, and this one ends.
		fadeDirection = value;
		while (fadeDirection == value)
		{
			bgmAs.volume = bgmAs.volume + value * 0.025f;
			bgmAs.volume = Mathf.Clamp(bgmAs.volume, 0, BGMVolume);
			if (value < 0)
			{
				if (bgmAs.volume <= 0)
				{
					bgmAs.Pause();
					break;
				}
			}
			else
			{
				if (bgmAs.volume >= BGMVolume)
				{
					break;
				}
			}
			yield return null;
		}
	}
	void LoadBGM()
	{
		bgmAs = gameObject.AddComponent<AudioSource>();
		bgmAs.clip = Resources.Load("SFX/Hud_Bgm") as AudioClip;
		bgmAs.volume = 0;
		bgmAs.loop = true;
		Debug.Log("Level loader: BGM loaded.");
	}

	public void LoadLevel(Level level, bool loadWithAnimation)
	{
		Debug.Log("Loading level..");
		ShowLoading(loadWithAnimation, false);
		canvasGroup.blocksRaycasts = true;
		// StartCoroutine runs the fade up to its first yield straight away, so the fade sees
		// playBGM before it is cleared on the next line.
		StartCoroutine(IncreaseVolume(-1));
		playBGM = false;
		StartCoroutine(WaitAndLoadLevel((int)level, loadTime));
	}

	IEnumerator WaitAndLoadLevel(int level, float time)
	{
		do
		{
			// Frame times are added to a field, and the field is reset after the wait so that the
			// next load starts again from zero.
			timeElapsed += Time.deltaTime;
			yield return null;
		} while (timeElapsed <= time);
		timeElapsed = 0;
		Application.LoadLevelAsync(level);
	}

	public void OnLevelWasLoaded(int level)
	{
		canvasGroup.blocksRaycasts = false;
	}

}

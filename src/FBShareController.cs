/*
 * Displays a share panel holding a captured screenshot; on Post it sends that image, with a
 * message plus the store link, through fbHolder and hides the panel. ShowFBShare must run first,
 * since it stores the image and both callbacks that the Post and Cancel handlers use.
 * TakeScreenshot is a static coroutine that captures the screen into a texture and passes it to
 * its callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class FBShareController : MonoBehaviour {

    [SerializeField]
    private FBHolder fbHolder;

    Animator animator;

    [SerializeField]
    private string showStr;

    [SerializeField]
    private string hideStr;

    [SerializeField]
    private Image postImage;

    [SerializeField]
    private InputField postMessage;

    private Texture2D image;
    private FB_SHARE_CALLBACK postedCallback;
    private FB_SHARE_CALLBACK cancelCallback;

    string playStoreUrl = "https://play.google.com/store/apps/details?id=com.example.crossydrive";

    void Start() {
        animator = GetComponent<Animator>();
    }

    public void ShowFBShare(FB_SHARE_CALLBACK postedCallback, FB_SHARE_CALLBACK cancelCallback, Texture2D image) {
        this.image = image;
        this.postedCallback = postedCallback;
        this.cancelCallback = cancelCallback;

        // The sprite covers the whole texture, with its pivot at the centre.
        postImage.sprite = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), new Vector2(0.5f, 0.5f));
        animator.CrossFade(showStr, 0);
    }

    public void OnPostSelected() {
        string message = string.Empty;

        // When nothing is typed, the placeholder's text becomes the message.
        if (postMessage.text == string.Empty) {
            message = postMessage.placeholder.GetComponent<Text>().text;
        } else {
            message = postMessage.text;
        }

        message += " " + playStoreUrl;
        fbHolder.Share(image, message);

        animator.CrossFade(hideStr, 0);

        postedCallback();
    }

    public void OnCancelSelected() {
        animator.CrossFade(hideStr, 0);

        cancelCallback();
    }

    public static IEnumerator TakeScreenshot(FB_SHARE_TAKE_SCREENSHOT_CALLBACK callback) {
        // ReadPixels copies the rendered frame, so this waits until rendering of the frame has
        // finished.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        callback(tex);
    }
}

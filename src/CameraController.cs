using System.Collections;
using UnityEngine;

/// <summary>
/// The main camera: follows the player at a fixed offset and circles it once before the game
/// starts.
/// </summary>
public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Seconds of game time the circle around the player takes.
	/// </summary>
	[SerializeField] private float rotationTime = 2f;

	private Transform player;
	private Vector3 offset;
	private bool rotating;

	/// <summary>
	/// The offset kept while following is the one the camera has from the player now.
	/// </summary>
	public void SetPlayer(GameObject player)
	{
		this.player = player.transform;
		offset = transform.position - this.player.position;
	}

	// Follows in Update, as the engine runs no LateUpdate. Only the position follows.
	void Update()
	{
		if (player != null && !rotating)
		{
			transform.position = player.position + offset;
		}
	}

	/// <summary>
	/// Circles the camera 360 degrees about the player's up axis, looking at the player, then puts
	/// it back exactly where it began and calls the callback.
	/// </summary>
	public IEnumerator RotateAroundPlayer(CAMERA_ROTATION_COMPLETE_CALLBACK callback)
	{
		rotating = true;
		Vector3 startPosition = transform.position;
		Quaternion startRotation = transform.rotation;
		float angle = 0f;
		while (angle < 360f)
		{
			float step = Mathf.Min(360f * Time.deltaTime / rotationTime, 360f - angle);
			transform.RotateAround(player.position, player.up, step);
			transform.LookAt(player);
			angle += step;
			yield return null;
		}
		transform.position = startPosition;
		transform.rotation = startRotation;
		rotating = false;
		callback();
	}
}

using UnityEngine;

/// <summary>
/// Class containing the game logic for the in-game main camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GameCamera : MonoBehaviour {

	/// <summary>
	/// The target GameObject. The camera will follow this target if it is not null.
	/// </summary>
	[SerializeField]
	private GameObject targetObject;

	/// <summary>
	/// The ScreenLighting component attached to this instance.
	/// </summary>
	[SerializeField]
	private ScreenLighting screenLightning;

	/// <summary>
	/// How far an object may be away before this camera will follow it.
	/// </summary>
	[SerializeField]
	private float allowedDistance;

	/// <summary>
	/// The default shake strength when Shake is called without parameters.
	/// </summary>
	[SerializeField]
	private float defaultShakeStrength;

	/// <summary>
	/// The default shake duration when Shake is called without parameters.
	/// </summary>
	[SerializeField]
	private float defaultShakeDuration;

	/// <summary>
	/// The zoom speed when zooming in and out 
	/// </summary>
	[SerializeField]
	private float zoomDeathSpeed = 1;

	/// <summary>
	/// The zoom time whn the player dies
	/// </summary>
	[SerializeField]
	private float zoomDeathTime = 1;

	/// <summary>
	/// The zoom time when the player attacks
	/// </summary>
	[SerializeField]
	private float zoomAttackTime = 1;

	/// <summary>
	/// How much the camera zooms in on an attack.
	/// " The normal orthographic size is the absolute minimum.
	/// </summary>
	[SerializeField]
	private float attackZoomMin = 1;

	/// <summary>
	/// The Camera component of this instance.
	/// </summary>
	private new Camera camera;

	/// <summary>
	/// The point in time of the remaining shake time.
	/// </summary>
	private float remainingShakeTime = -1;

	/// <summary>
	/// The strength of the current camera shake effect.
	/// </summary>
	private float shakeStrength;

	/// <summary>
	/// Cache of the default orthographic size of the Camera of this instance
	/// </summary>
	private float normalOrthographicSize;

	/// <summary>
	/// The point in time of the current countdown of the Player death zoom effect.
	/// </summary>
	private float curZoomDeathTime = -1;

	/// <summary>
	/// The point in time of the current countdown of the Player attack zoom effect.
	/// </summary>
	private float curZoomAttackTime = -1;

	/// <summary>
	/// Gets the camera.
	/// </summary>
	/// <returns>The camera.</returns>
	public Camera GetCamera() {
		return this.camera;
	}

	/// <summary>
	/// Gets the screen lighting.
	/// </summary>
	/// <returns>The screen lighting.</returns>
	public ScreenLighting GetScreenLighting() {
		return this.screenLightning;
	}

	void Start () {
		this.camera = GetComponent<Camera>();
		// Cached once; the attack zoom always returns to this size, overwriting any later change
		// including the death zoom.
		this.normalOrthographicSize = this.camera.orthographicSize;

		LevelManager.Instance.SetGameCamera (this);
	}

	/// <summary>
	/// FixedUpdate of this instance.
	/// Used to make the camera follow the target if it is not null.
	/// </summary>
	void FixedUpdate() {
		// Following stops without a target or while UIManager reports the game paused.
		if (!this.targetObject || UIManager.Instance.GameIsPaused) {
			return;
		}

		Vector3 delta = this.targetObject.transform.position - this.gameObject.transform.position;
		delta.z = 0;
		float distanceSquared = delta.sqrMagnitude;
		// Squared distances avoid a square root; with allowedDistance 2 the camera only moves once
		// the target is more than 2 units away.
		if (distanceSquared > allowedDistance * allowedDistance) {
			// Moves a fixed share of the gap each step, easing in: speed 5 with fixedDeltaTime
			// 0.02 closes 10% per step. The result is snapped to the pixel grid and z is kept.
			Vector2 newPos = RoundToNearestPixel(HelpUtil.ToVec2(this.gameObject.transform.position + delta * Time.fixedDeltaTime * this.speed), this.camera);

			this.gameObject.transform.position = new Vector3(newPos.x, newPos.y, this.gameObject.transform.position.z);
		}
	}

	/// <summary>
	/// Jumps to the target without pixel snapping, keeping the camera's z.
	/// </summary>
	public void SetDirectlyToTarget() {
		if (this.targetObject) {
			Vector3 newPos = new Vector3(this.targetObject.transform.position.x, this.targetObject.transform.position.y, this.gameObject.transform.position.z);
			this.gameObject.transform.position = newPos;
		}
	}

	/// <summary>
	/// Follow factor used in FixedUpdate.
	/// </summary>
	[SerializeField]
	private float speed;

	void Update() {
		// Shake offsets are added to the position and not undone here; they only advance while
		// time is running.
		if (Time.timeScale != 0) {
			if (this.remainingShakeTime >= 0) {
				this.remainingShakeTime -= Time.deltaTime;
				this.gameObject.transform.position += HelpUtil.ToVec3(HelpUtil.GetRandomDirection() * this.shakeStrength);
			}
		}

		// Shrinks the orthographic size linearly, e.g. speed 1 for 1 second lowers it by about 1;
		// nothing here restores it.
		if (this.curZoomDeathTime >= 0) {
			this.camera.orthographicSize -= Time.deltaTime * this.zoomDeathSpeed;
			this.curZoomDeathTime -= Time.deltaTime;
		}

		if (this.curZoomAttackTime >= 0) {
			// percent runs from 0 to 1, so the sine rises and falls: with normal size 5 and
			// attackZoomMin 4 the size reaches 4 halfway and returns to 5.
			float percent = 1 - this.curZoomAttackTime / this.zoomAttackTime;
			float sin = Mathf.Sin(percent * Mathf.PI);
			this.camera.orthographicSize = (1 - sin) * this.normalOrthographicSize + sin * this.attackZoomMin;

			this.curZoomAttackTime -= Time.deltaTime;
			if (this.curZoomAttackTime < 0) {
				// Snaps back exactly, since the last frame's sine rarely reaches 0.
				this.camera.orthographicSize = this.normalOrthographicSize;
			}
		}
	}

	public void Shake(float strength, float time) {
		this.remainingShakeTime = time;
		this.shakeStrength = strength;
	}

	public void TriggerAttackZoom() {
		this.curZoomAttackTime = this.zoomAttackTime;
	}

	/// <summary>
	/// Defaults the shake.
	/// </summary>
	public void DefaultShake() {
		this.Shake(this.defaultShakeStrength, this.defaultShakeDuration);
	}

	/// <summary>
	/// Zooms in/out when we died of the player in a specific speed for a specific time
	/// </summary>
	public void DeathZoom() {
		this.curZoomDeathTime = this.zoomDeathTime;
	}

	public static Vector2 RoundToNearestPixel(Vector2 pos, Camera viewingCamera) {
		// Pixels per world unit is Screen.height / (2 * orthographicSize): 1080 px at size 5 gives
		// 108, so 1.234 becomes 133 px and then about 1.2315.
		Vector2 ret = Screen.height / (viewingCamera.orthographicSize * 2) * pos;
		ret.x = Mathf.Round (ret.x);
		ret.y = Mathf.Round (ret.y);
		return ret / (Screen.height / (viewingCamera.orthographicSize * 2));
	}

	/// <summary>
	/// Sets the target.
	/// </summary>
	/// <param name="gameObject">Game object the camera should follow.</param>
	public void SetTarget(GameObject gameObject) {
		this.targetObject = gameObject;
	}
}

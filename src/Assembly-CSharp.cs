/*
 * Unity components for a racing game's menus and camera. BillboardController shows the first entry
 * of the synced exitApps list as a textured billboard with a caption, and opens that entry's url
 * when the billboard is clicked in car select. CFX_AutoDestructShuriken polls its particle system
 * and removes or deactivates its object once every particle has died. CachedCarData snapshots a
 * CarData's fields. CameraController follows the car each LateUpdate, using the CameraSettings
 * entry that matches the current mode, and blends over half a second whenever that mode changes.
 * CarColor is a garage item whose type is "color".
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Rebuilds itself on start and whenever synced settings or the exitApps list change; the billboard
/// and its collider are hidden while the list is empty.
/// </summary>
public class BillboardController : MonoBehaviour
{
	public GameObject billboard;

	public BoxCollider boxCollider;

	/// <summary>
	/// Static, so one texture and hash are shared by every billboard instance.
	/// </summary>
	private static Texture2D texture;

	public MeshRenderer meshRenderer;

	public TextMesh textMesh;

	private static string textureHash = string.Empty;

	public BillboardController()
	{
	}

	/// <summary>
	/// Must mirror OnEnable exactly, or a disabled billboard would keep receiving updateTexture
	/// calls.
	/// </summary>
	private void OnDisable()
	{
		SyncedData.settingsReady -= new SyncedData.settingsReadyHandler(this.updateTexture);
		SyncedData.exitAppsChanged -= new SyncedData.exitAppsChangedHandler(this.updateTexture);
	}

	private void OnEnable()
	{
		SyncedData.settingsReady += new SyncedData.settingsReadyHandler(this.updateTexture);
		SyncedData.exitAppsChanged += new SyncedData.exitAppsChangedHandler(this.updateTexture);
	}

	private void OnMouseDown()
	{
		// Clicks only count on the car select screen.
		if (MenuController.menuState != MenuState.CARSELECT)
		{
			return;
		}
		// Camera yaw must lie strictly between 107 and 247 degrees, e.g. 180 opens the link but 90
		// does not, and the store must be closed. Index 0 is reached only while the collider is
		// enabled, which updateTexture does only for a non-empty list.
		if (Camera.main.transform.eulerAngles.y > 107f)
		{
			if (Camera.main.transform.eulerAngles.y < 247f && !StoreController.isOpen)
			{
				Application.OpenURL(ApplicationController.instance.syncedData.exitApps[0].url);
			}
		}
	}

	private void Start()
	{
		this.updateTexture();
	}

	private void updateTexture()
	{
		// An empty list disables the collider as well, so OnMouseDown cannot fire.
		if (ApplicationController.instance.syncedData.exitApps.Count <= 0)
		{
			this.billboard.SetActive(false);
			this.boxCollider.enabled = false;
		}
		else if (ApplicationController.instance.syncedData.exitApps[0].image != null && ApplicationController.instance.syncedData.exitApps[0].name != null)
		{
			// A matching md5 of the image string reuses the shared texture instead of loading
			// again.
			if (BillboardController.textureHash == Utilities.md5(ApplicationController.instance.syncedData.exitApps[0].image))
			{
				if (BillboardController.texture == null)
				{
					// Hash matches but no texture exists yet: leave early, so the caption at the
					// end is not updated either.
					return;
				}
				// The image goes on the renderer's second material slot.
				this.meshRenderer.materials[1].mainTexture = BillboardController.texture;
				this.billboard.SetActive(true);
				this.boxCollider.enabled = true;
			}
			else
			{
				// Loading completes later through the callback; the caption below is set right
				// away, before the image appears.
				Utilities.loadImageWithCache(ApplicationController.instance.syncedData.exitApps[0].image, this, delegate(Texture2D tex)
				{
					// The list is checked again because it may have emptied while the image
					// loaded.
					if (tex != null && ApplicationController.instance.syncedData.exitApps.Count > 0)
					{
						this.meshRenderer.materials[1].mainTexture = tex;
						// Anisotropic filtering level 5 is set on each freshly loaded texture.
						this.meshRenderer.materials[1].mainTexture.anisoLevel = 5;
						this.billboard.SetActive(true);
						this.boxCollider.enabled = true;
					}
				});
			}
			// The caption is cut to at most 25 characters, e.g. a 30-character name keeps its
			// first 25 and a 10-character name stays whole.
			this.textMesh.text = ApplicationController.instance.syncedData.exitApps[0].name.Substring(0, Mathf.Min(25, ApplicationController.instance.syncedData.exitApps[0].name.Length));
		}
	}
}

/// <summary>
/// Removes the effect once its particles finish, so one-shot effects need no manual cleanup.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	public CFX_AutoDestructShuriken()
	{
	}

	/// <summary>
	/// Because of the do-while, the first check comes after 0.5 s, then every 0.5 s; IsAlive(true)
	/// also counts child particle systems.
	/// </summary>
	private IEnumerator CheckIfAlive()
	{
		do
		{
			yield return new WaitForSeconds(0.5f);
		}
		while (base.GetComponent<ParticleSystem>().IsAlive(true));
		// Deactivating keeps the object for reuse; enabling it again restarts this check through
		// OnEnable.
		if (this.OnlyDeactivate)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnEnable()
	{
		base.StartCoroutine("CheckIfAlive");
	}
}

/// <summary>
/// The arrays are reference types, so they are shared with orgData rather than duplicated, and
/// changing their elements affects both.
/// </summary>
public class CachedCarData
{
	public CarColor[] availableColors;

	public CarDecal[] availableDecals;

	public CarTire[] availableTires;

	public bool hasExtraLife;

	public float upgradedMaxSpeed;

	public float upgradedBraking;

	public float upgradedHandling;

	public float upgradedAcceleration;

	public int engineSoundID;

	public float enginePitchModifier;

	public CarColor lastSelectedColor;

	public CarDecal lastSelectedDecal;

	public CarTire lastSelectedTire;

	public CarTire lowPolyTires;

	public CachedCarData(CarData orgData)
	{
		this.availableColors = orgData.availableColors;
		this.availableDecals = orgData.availableDecals;
		this.availableTires = orgData.availableTires;
		this.hasExtraLife = orgData.hasExtraLife;
		this.upgradedMaxSpeed = orgData.upgradedMaxSpeed;
		this.upgradedBraking = orgData.upgradedBraking;
		this.upgradedHandling = orgData.upgradedHandling;
		this.upgradedAcceleration = orgData.upgradedAcceleration;
		this.enginePitchModifier = orgData.enginePitchModifier;
		this.engineSoundID = orgData.engineSoundID;
		this.lastSelectedColor = orgData.lastSelectedColor;
		this.lastSelectedDecal = orgData.lastSelectedDecal;
		this.lastSelectedTire = orgData.lastSelectedTire;
		this.lowPolyTires = orgData.lowPolyTires;
	}
}

/// <summary>
/// Must run in LateUpdate so it reads the car's position after that frame's movement.
/// </summary>
public class CameraController : MonoBehaviour
{
	public float slowMotionzOffset = -16.2f;

	public float cameraHeight = 9.6f;

	public float slowMotionCameraHeight = 180f;

	public float cameraAngle = 28f;

	public float slowMotionCameraAngle = 72f;

	/// <summary>
	/// Length in seconds of every animated mode change.
	/// </summary>
	private const float animationDuration = 0.5f;

	public AnimationCurve starterAnimationCurve;

	public Camera cam;

	[NonSerialized]
	public CameraSettings currentCameraSettings;

	public CameraSettings[] cameraSettings;

	private Transform containerTransform;

	public GameObject skyboxGO;

	private Vector3 shakePosition;

	private float animationZOffset;

	private bool wasSlowMotion;

	private float animationStart;

	private float animationEnd;

	private Vector3 hoodCameraOffset;

	private Vector3 backCameraOffset;

	private float cameraSpeed;

	private CarController carController;

	private Vector3 oldCarPosition;

	private Vector3 carPosition;

	private Vector3 startingPosition;

	private Vector3 targetPosition;

	private Vector3 targetRotation;

	public float cameraFarLimit;

	public float cameraNearLimit;

	private bool cameraAnimated;

	public Animator flagAnimator;

	public GameObject flag;

	public GameObject snowPrefab;

	private IEnumerator cameraEnumerator;

	/// <summary>
	/// Found lazily with FindObjectOfType on first access, then cached.
	/// </summary>
	private static CameraController _instance;

	public static CameraController instance
	{
		get
		{
			if (CameraController._instance == null)
			{
				CameraController._instance = UnityEngine.Object.FindObjectOfType<CameraController>();
			}
			return CameraController._instance;
		}
	}

	public CameraController()
	{
	}

	/// <summary>
	/// Over 3 seconds eases the camera's extra z offset from 10 to 0 along starterAnimationCurve;
	/// at 1.5 s the offset is Lerp(10, 0, curve(0.5)). Clearing cameraEnumerator at the end stops
	/// gameRestarted from stopping a finished coroutine.
	/// </summary>
	private IEnumerator animateCarZ()
	{
		float begin = Time.time;
		while (Time.time < begin + 3f)
		{
			float zOffsetEaser = this.starterAnimationCurve.Evaluate((Time.time - begin) / 3f);
			this.animationZOffset = Mathf.Lerp(10f, 0f, zOffsetEaser);
			yield return null;
		}
		this.animationZOffset = 0f;
		this.cameraEnumerator = null;
	}

	private void cameraSettingsChanged()
	{
		this.changeCamera(true);
	}

	/// <summary>
	/// Slow motion overrides the player's chosen mode. The loop keeps the last settings entry whose
	/// mode matches.
	/// </summary>
	private void changeCamera(bool animate)
	{
		CameraMode cameraMode;
		if (GameController.isSlowMotionActive)
		{
			cameraMode = CameraMode.SLOWMOTION;
		}
		else
		{
			cameraMode = DataController.instance.cameraMode;
		}
		CameraSettings[] cameraSettingsArray = this.cameraSettings;
		for (int i = 0; i < cameraSettingsArray.Length; i++)
		{
			CameraSettings cameraSetting = cameraSettingsArray[i];
			if (cameraSetting.mode == cameraMode)
			{
				this.currentCameraSettings = cameraSetting;
			}
		}
		// Hood and back views read their offsets from the current car, so they follow car changes.
		if (this.currentCameraSettings.mode == CameraMode.HOOD)
		{
			this.hoodCameraOffset = this.carController.carData.hoodCameraOffset;
		}
		else if (this.currentCameraSettings.mode == CameraMode.BACK)
		{
			this.backCameraOffset = this.carController.carData.backCameraOffset;
		}
		// Fog needs both the mode's fog flag and a quality level above 0.
		RenderSettings.fog = this.currentCameraSettings.fog && DataController.instance.qualityLevel > 0;
		if (this.currentCameraSettings.fog)
		{
			this.skyboxGO.SetActive(true);
			this.skyboxGO.GetComponent<MeshRenderer>().material.mainTexture = LevelController.instance.skyboxTexture;
		}
		// Without animation the field of view is set at once. With animation, LateUpdate blends
		// toward the new values until animationEnd.
		if (!animate)
		{
			this.cam.fieldOfView = this.currentCameraSettings.fov;
		}
		else
		{
			this.animationStart = Time.time;
			this.animationEnd = this.animationStart + CameraController.animationDuration;
		}
		this.carController.zRotationCameraMultiplier = this.currentCameraSettings.carRotationMultiplier;
	}

	public void displayFlagAnimation()
	{
		this.flag.SetActive(true);
		this.flagAnimator.Play("flagAnimation");
	}

	/// <summary>
	/// Clearing cameraAnimated lets the intro zoom run again on the next countdown.
	/// </summary>
	private void gameRestarted()
	{
		this.cameraAnimated = false;
		if (this.cameraEnumerator != null)
		{
			base.StopCoroutine(this.cameraEnumerator);
			this.cameraEnumerator = null;
		}
	}

	/// <summary>
	/// The near and far limits are updated every frame, even outside play.
	/// </summary>
	private void LateUpdate()
	{
		this.cameraFarLimit = this.containerTransform.position.z + 100f;
		this.cameraNearLimit = this.containerTransform.position.z - 7f;
		if (GameController.gameStatus != GameStatus.INGAME && GameController.gameStatus != GameStatus.STARTING)
		{
			return;
		}
		if (ApplicationController.gameType == GameType.MULTIPLAYER && MultiplayerConnection.GameData.SelfFinished)
		{
			return;
		}
		if (this.carController.carStatus != CarStatus.CRASHED)
		{
			this.carPosition = this.carController.getPosition();
			// Speed comes from the z change over the frame, e.g. 0.5 units in 0.02 s gives 25
			// units per second.
			this.cameraSpeed = (this.carPosition.z - this.oldCarPosition.z) / Time.deltaTime;
			this.oldCarPosition = this.carController.getPosition();
		}
		else
		{
			// After a crash the camera keeps drifting forward and slows by 50 units per second
			// each second, so 25 units per second stops after 0.5 s.
			this.carPosition = this.carPosition + (this.cameraSpeed * Time.deltaTime) * Vector3.forward;
			this.cameraSpeed = Mathf.Max(this.cameraSpeed - Time.deltaTime * 50f, 0f);
		}
		// Toggling slow motion triggers an animated switch, just like a camera setting change.
		if (GameController.isSlowMotionActive != this.wasSlowMotion)
		{
			this.wasSlowMotion = GameController.isSlowMotionActive;
			this.cameraSettingsChanged();
		}
		if (this.currentCameraSettings.fixedX)
		{
			this.targetPosition.x = 0f;
		}
		else
		{
			this.targetPosition.x = this.carPosition.x;
		}
		if (this.currentCameraSettings.mode == CameraMode.HOOD)
		{
			this.targetPosition.y = this.currentCameraSettings.height + this.hoodCameraOffset.y;
			this.targetPosition.z = this.carPosition.z + this.hoodCameraOffset.z + this.currentCameraSettings.offsetZ + this.animationZOffset;
		}
		else if (this.currentCameraSettings.mode != CameraMode.BACK)
		{
			this.targetPosition.y = this.currentCameraSettings.height;
			this.targetPosition.z = this.carPosition.z + this.currentCameraSettings.offsetZ + this.animationZOffset;
		}
		else
		{
			this.targetPosition.y = this.currentCameraSettings.height + this.backCameraOffset.y;
			this.targetPosition.z = this.carPosition.z + this.backCameraOffset.z + this.currentCameraSettings.offsetZ + this.animationZOffset;
		}
		if (this.currentCameraSettings.fixedAngle)
		{
			this.targetRotation = new Vector3(this.currentCameraSettings.angle, 0f, 0f);
		}
		else
		{
			// Pitch drops 0.0166 degrees per unit of speed above 50, clamped to 25.5–28; with
			// angle 28 and speed 110 this gives 27.004.
			this.targetRotation = new Vector3(Mathf.Clamp(this.currentCameraSettings.angle - (GameController.carController.currentSpeed - 50f) * 0.0166f, 25.5f, 28f), 0f, 0f);
		}
		// animationStart is 0 when no blend is running; the camera then snaps to its target and
		// adds shake, which is ignored during a blend.
		if (this.animationStart == 0f)
		{
			this.containerTransform.position = this.targetPosition + this.shakePosition;
			if (this.currentCameraSettings.fixedAngle)
			{
				this.containerTransform.eulerAngles = this.targetRotation;
			}
			else
			{
				this.containerTransform.eulerAngles = Vector3.Lerp(this.containerTransform.eulerAngles, this.targetRotation, Time.deltaTime * 5f);
			}
		}
		else
		{
			// The blend factor is elapsed time divided by 0.5 s and starts from the current
			// transform each frame, so it reaches the target by the end.
			this.containerTransform.position = Vector3.Lerp(this.containerTransform.position, this.targetPosition, (Time.time - this.animationStart) / CameraController.animationDuration);
			this.containerTransform.eulerAngles = Vector3.Lerp(this.containerTransform.eulerAngles, this.targetRotation, (Time.time - this.animationStart) / CameraController.animationDuration);
			this.cam.fieldOfView = Mathf.Lerp(this.cam.fieldOfView, this.currentCameraSettings.fov, (Time.time - this.animationStart) / CameraController.animationDuration);
		}
		// While idle animationEnd is 0, so this runs every frame and keeps the skybox hidden for
		// settings without fog.
		if (this.animationEnd < Time.time)
		{
			this.animationStart = 0f;
			this.animationEnd = 0f;
			if (!this.currentCameraSettings.fog)
			{
				this.skyboxGO.SetActive(false);
			}
		}
	}

	private void OnDisable()
	{
		InGameController.screenTimerBegan -= new InGameController.screenTimerBeganHandler(this.screenTimerBegan);
		GameController.gameRestarted -= new GameController.GameStatusHandler(this.gameRestarted);
		DataController.cameraChanged -= new DataController.cameraChangedDelegate(this.cameraSettingsChanged);
	}

	private void OnEnable()
	{
		InGameController.screenTimerBegan += new InGameController.screenTimerBeganHandler(this.screenTimerBegan);
		GameController.gameRestarted += new GameController.GameStatusHandler(this.gameRestarted);
		DataController.cameraChanged += new DataController.cameraChangedDelegate(this.cameraSettingsChanged);
	}

	/// <summary>
	/// A negative offset starts the camera 5 units behind its usual spot until animateCarZ
	/// overwrites it.
	/// </summary>
	public void resetCamera()
	{
		this.containerTransform.position = this.startingPosition;
		this.animationZOffset = -5f;
	}

	/// <summary>
	/// Runs the intro zoom once per run, and never in multiplayer.
	/// </summary>
	private void screenTimerBegan()
	{
		if (!this.cameraAnimated && ApplicationController.gameType != GameType.MULTIPLAYER)
		{
			this.cameraEnumerator = this.animateCarZ();
			base.StartCoroutine(this.cameraEnumerator);
			this.cameraAnimated = true;
		}
	}

	/// <summary>
	/// Both values scale with speed divided by 160; at speed 80 intensity is 0.5 and duration is
	/// clamped to 0.4, at speed 16 they are 0.1 and 0.2.
	/// </summary>
	public void shakeCamera(float carSpeed)
	{
		float intensity = Mathf.Clamp(carSpeed / 160f, 0.1f, 1f);
		float duration = Mathf.Clamp(carSpeed / 160f, 0.2f, 0.4f);
		base.StartCoroutine(this.shakeCameraAnim(intensity, duration));
	}

	/// <summary>
	/// Every 0.04 s chooses a random x/y target within ±0.2 times intensity and blends toward it,
	/// then returns the shake to zero.
	/// </summary>
	public IEnumerator shakeCameraAnim(float intensity, float duration)
	{
		float endTime = Time.time + duration;
		while (Time.time < endTime)
		{
			Vector3 startPos = this.shakePosition;
			Vector3 endPos = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f) * intensity, UnityEngine.Random.Range(-0.2f, 0.2f) * intensity, 0f);
			float innerEndTime = Time.time + 0.04f;
			while (Time.time < innerEndTime)
			{
				this.shakePosition = Vector3.Lerp(startPos, endPos, 1f - (innerEndTime - Time.time) / 0.04f);
				yield return new WaitForEndOfFrame();
			}
		}
		this.shakePosition = Vector3.zero;
	}

	/// <summary>
	/// The camera mode is set before the container transform is cached; changeCamera does not use
	/// it.
	/// </summary>
	private void Start()
	{
		this.carController = GameController.carController;
		this.changeCamera(false);
		// An event mask of 0 means no layers receive mouse events through this camera.
		this.cam.eventMask = 0;
		this.containerTransform = base.transform;
		this.startingPosition = this.containerTransform.position;
		// Snow appears only on the "winter" level and above the Fastest quality level, attached to
		// the camera at its origin.
		if (ApplicationController.selectedLevel == "winter" && QualitySettings.currentLevel > QualityLevel.Fastest)
		{
			GameObject snow = (GameObject)UnityEngine.Object.Instantiate(this.snowPrefab);
			snow.transform.parent = base.transform;
			snow.transform.localPosition = Vector3.zero;
		}
	}
}

/// <summary>
/// Settings for a single camera mode, picked by mode in changeCamera and read each frame in
/// LateUpdate.
/// </summary>
[Serializable]
public class CameraSettings
{
	public string name;

	public CameraMode mode;

	public float height;

	public float offsetZ;

	public float angle;

	public bool fixedX;

	public bool carDependentPosition;

	public bool fixedAngle;

	public float fov;

	public bool fog;

	/// <summary>
	/// Sent to the car controller as zRotationCameraMultiplier when this mode becomes active.
	/// </summary>
	public float carRotationMultiplier = 1f;

	public CameraSettings()
	{
	}
}

/// <summary>
/// A garage item whose type is the fixed string "color".
/// </summary>
[Serializable]
public class CarColor : GarageItem
{
	public Color color;

	public override string type
	{
		get
		{
			return "color";
		}
	}

	public CarColor()
	{
	}
}

/*
 * Runs one car in a Unity race: the local player, driven by input, or a multiplayer opponent
 * replayed from received position samples. The static factories load the prefab and apply color,
 * decal, tires and plate. They then call prepareForGame, which sets up the transform cache, sound,
 * skid, muzzle and exhaust effects that Update relies on, so a car must go through it before its
 * first in-game frame. Each frame Update hands off to UpdatePlayer or UpdateOpponent. The AI
 * collision callbacks change the currentSpeed, currentStrafeSpeed and carStatus that UpdatePlayer
 * reads on the next frame. The blinking, crash and skid behaviour is driven by carStatus and a few
 * flags kept across frames.
 */
using UnityEngine;
using System.Collections;
using PigeonCoopToolkit.Effects.Trails;
using System;

/// <summary>
/// carStatus works as a small state machine: collisions move NORMAL to SMALL_HIT, realignCar moves
/// to BLINKING, and makeVulnerable returns to NORMAL after the blink time.
/// </summary>
public class CarController : MonoBehaviour {

	public string model;
	public CarType carType;
	/// <summary>
	/// Reassigned by the carData getter on every read.
	/// </summary>
	private CarData _carData;
	/// <summary>
	/// Built once on first access from the current model, so a later change of model does not
	/// refresh it.
	/// </summary>
	private CachedCarData _cachedCarData;
	public Shader bodyShader;
	public Shader bodyWithDecalShader;
	public Transform[] muzzleContainers;
	public Transform[] tireContainers;
	public Transform[] tires;
	public float originalTireHeight;
	public Transform lightProbeAnchor;
	public ParticleSystem[] muzzleParticleSystems;
	public ExhaustController[] exhaustControllers;
	private Transform carTransform;
	public Transform plateTransform;
	public Transform shadowGameTransform;
	public Transform shadowGarageTransform;
	/// <summary>
	/// Stays true until prepareForGame or resetCar copies the value from carData.
	/// </summary>
	[NonSerialized] public bool hasExtraLife = true;
	/// <summary>
	/// The shown renderers flip visibility each time more than 0.1 s has gone by in BLINKING. After
	/// invulnerableDuration (1 s) in total, makeVulnerable ends the state.
	/// </summary>
	private float singleblinkDuration = 0.1f;
	private float invulnerableDuration = 1f;
	/// <summary>
	/// Set only in prepareForGame. turnStopsOn and turnStopsOff use it to skip gameFlareController,
	/// which is fetched there, when called earlier, for example from the garage.
	/// </summary>
	private bool inGame = false;
	/// <summary>
	/// Set from carData.size in InstantiatePlayer. Used by the road clamp, rect, crash particle
	/// offsets, front-hit position clamps and the lean-based ride height.
	/// </summary>
	[NonSerialized] public float halfWidth;
	[NonSerialized] public float halfLength;
	private MeshRenderer[] renderers;
	private float currentBlinkDuration;
	private float totalBlinkDuration;
	private float currentRPM = 0f;
	private SoundController soundController;
	private Trail skidRightTrail;
	private Transform tireBackRightTransform;
	private Transform skidRightTrailTransform;
	private ParticleSystem skidRightSmoke;
	private ParticleSystem skidLeftSmoke;
	private Trail skidLeftTrail;
	private Transform tireBackLeftTransform;
	private Transform skidLeftTrailTransform;
	private bool skidRightEnabled;
	private bool skidLeftEnabled;
	private bool skidBrakeEnabled;
	private bool isSkidding;
	/// <summary>
	/// Seconds of continuous gas; braking, releasing gas, crashing and hitting the road side reset
	/// it to 0. maxGasDuration keeps the highest run until resetCar.
	/// </summary>
	[NonSerialized] public float totalGasDuration;
	[NonSerialized] public float maxGasDuration;
	/// <summary>
	/// Scales the body roll into sideways speed in UpdatePlayer. Side hits set it to 120 or 5, and
	/// AIColliderExit restores the handling value.
	/// </summary>
	[NonSerialized] public float currentStrafeSpeed;
	public Renderer stopsRenderer;
	/// <summary>
	/// Written on the shared material, so the value reaches every renderer that uses that material,
	/// not only this car.
	/// </summary>
	private readonly int stopsFloatID = Shader.PropertyToID("_On");
	private int currentGear = 1;
	private bool isChangingGear;
	/// <summary>
	/// Latch so hitRoadSide fires once per contact. It re-arms only after the car is back at least
	/// 0.25 inside the clamp on both sides.
	/// </summary>
	private bool canHitRoadSide = true;
	private float roadWidth = 7f;
	/// <summary>
	/// roadWidth minus halfWidth, set in prepareForGame; with halfWidth 1 the car's centre is kept
	/// within ±6.
	/// </summary>
	private float availableRoadWidth;
	/// <summary>
	/// Game speed units; world motion per second is currentSpeed * speedFactor, so 100 moves 52
	/// units per second along z.
	/// </summary>
	[NonSerialized] public float currentSpeed = 25f;
	private float baseSpeed = 25f;
	private float maxRPM = 3000f;
	/// <summary>
	/// Horizontal offset of the game shadow from the car, taken once in prepareForGame and
	/// reapplied every frame so the shadow follows x and z.
	/// </summary>
	private float shadowXOffset;
	public float steeringAngle;
	[NonSerialized] public float speedFactor = 0.52f;
	private float xRotationFactor = 3.15f;
	private float xRotationSpeed;
	private readonly float yRotationFactor = 0.035f;
	private readonly float zRotationFactor = 0.05f;
	private float zRotationConstant = 4f;
	[NonSerialized] public float zRotationCameraMultiplier = 1f;
	private float yRotationConstant = 3f;
	private float yanaYatmaSmooth = 10f;
	private float zRotationSpeed;
	private float yRotationSpeed;
	private float xRotationAngle;
	private float yRotationAngle;
	private float zRotationAngle;
	/// <summary>
	/// Indexed by gear; entries 1 to 7 are the speeds that rpmForSpeed subtracts, and they match
	/// the shift points in UpdatePlayer.
	/// </summary>
	private readonly float[] speedAtGears = new float[] { 0f, 25f, 50f, 75f, 102f, 130f, 150f, 175f };
	public CarStatus carStatus = CarStatus.NORMAL;
	/// <summary>
	/// Resolved by name in prepareForGame; LayerMask.NameToLayer gives -1 for a name that is not
	/// defined.
	/// </summary>
	private int layerOfAI_BACK;
	private int layerOfAI_FRONT;
	private int layerOfAI_LEFT;
	private int layerOfAI_RIGHT;
	private int layerOfEXTRA_TIME;
	private int layerOfEXTRA_TILECOLLIDER;
	Quaternion targetRotation;
	private GameFlareController gameFlareController;
	/// <summary>
	/// Time of the last recorded sample; recordData writes at most one sample per 0.1 s.
	/// </summary>
	private float lastPositionSend = 0;
	private Vector3 velocity;
	private float opponentPositionTimestamp;
	private Vector3 opponentVelocity;
	private Vector3 opponentPosition;
	private Vector3 opponentRotation;
	/// <summary>
	/// Set in SetOpponentShaders and used by SetOpacity.
	/// </summary>
	private int opponentOpacityShaderID;
	/// <summary>
	/// nextCarPositionData and previousCarPositionData bracket the current multiplayer game time so
	/// UpdateOpponent can interpolate between them.
	/// </summary>
	private CarPositionData nextCarPositionData;
	private CarPositionData previousCarPositionData;

	/// <summary>
	/// Called when the player first touches an AI car. It takes effect only while NORMAL and during
	/// INGAME or STARTING. The outcome depends on whether the AI travels the other way and on the
	/// closing speed: a full crash, a side swipe that spins the AI, or a front/back bump that sets
	/// SMALL_HIT and slows or pushes one of the cars.
	/// </summary>
	public void AIColliderEnter(CollisionType collisionType, AIController aiController) {
		float opponentSpeed = aiController.speed;
		float speedDifference = currentSpeed - opponentSpeed;
		bool isSameDirection = aiController.isSameDirection;
		if (carStatus == CarStatus.NORMAL){
			if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING) {
				// && binds tighter than ||, so this reads !isSameDirection || (speedDifference >=
				// 35 && !isCrashed). Any oncoming car crashes the player. A same-direction car
				// crashes the player only when the player is 35 or more faster, for example 80
				// against 40.
				if (!isSameDirection || speedDifference >= 35f && !aiController.isCrashed) {
					GameController.instance.recordCrash (collisionType, aiController, true);
					GameController.instance.playerMadeCrash (collisionType, aiController);
					CameraController.instance.shakeCamera (currentSpeed);
					// Chooses which side of the broken glass overlay to show from whether the AI
					// lies to the left of the player on x.
					if (aiController.aiTransform.position.x < carTransform.position.x) {
						InGameController.instance.displayBrokenGlass (true);
					} else {
						InGameController.instance.displayBrokenGlass (false);
					}
					// Places the crash particles at the player's right or left edge for side hits,
					// or at the front bumper otherwise.
					if (collisionType == CollisionType.RIGHT) {
						GameController.instance.playCrashParticleAtPos (transform.position + halfWidth*Vector3.right, true);
					}else if (collisionType == CollisionType.LEFT) {
						GameController.instance.playCrashParticleAtPos (transform.position - halfWidth*Vector3.right, true);
					} else {
						GameController.instance.playCrashParticleAtPos (transform.position + halfLength*Vector3.forward, true);
					}
					soundController.playFromPool (AudioType.CRASH);
					// The player's speed takes on the AI's speed, made negative for an oncoming
					// car.
					if (aiController.isSameDirection) {
						currentSpeed = opponentSpeed;
					} else {
						currentSpeed = -opponentSpeed;
					}
					soundController.fadeOutCarEngineVolume ();
					aiController.isCrashed = true;
					aiController.switchStops (true);
				}else if (speedDifference < 35f && collisionType == CollisionType.RIGHT) {
					if (!aiController.isCrashed) {
						GameController.instance.recordCrash (collisionType, aiController, false);
						CameraController.instance.shakeCamera (currentSpeed);
						aiController.isCrashed = true;
						aiController.yRotation = 1f;
						aiController.switchStops(true);
						soundController.playFromPool(aiController.hornType);
						soundController.playFromPool (AudioType.HIT);
					}
				}else if (speedDifference < 35f && collisionType == CollisionType.LEFT) {
					if (!aiController.isCrashed) {
						GameController.instance.recordCrash (collisionType, aiController, false);
						CameraController.instance.shakeCamera (currentSpeed);
						aiController.isCrashed = true;
						aiController.yRotation = -1f;
						aiController.switchStops(true);
						soundController.playFromPool(aiController.hornType);
						soundController.playFromPool (AudioType.HIT);
					}
				} else if (speedDifference < 35f && collisionType == CollisionType.FRONT) {
					// The z clamp keeps the player's front at or behind the AI's rear: with the AI
					// at z 100 and both half-lengths 2, the player's z is capped at 96.
					carStatus = CarStatus.SMALL_HIT;
					Vector3 tempPos = carTransform.position;
					tempPos.z = Mathf.Min (tempPos.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);
					carTransform.position = tempPos;
					if (!aiController.isCrashed) {
						GameController.instance.recordCrash (collisionType, aiController, false);
						// The new speed is the AI's speed minus half the closing speed, but never
						// above the current speed and never below zero. Player 60, AI 50 gives 50
						// - 5 = 45.
						currentSpeed = Mathf.Max(0, Mathf.Min(currentSpeed, aiController.speed - (currentSpeed - aiController.speed)*0.5f));
						CameraController.instance.shakeCamera (currentSpeed);
						soundController.playFromPool (aiController.hornType);
						soundController.playFromPool (AudioType.HIT);
						aiController.isCrashed = true;
						aiController.switchStops (true);
						// More than 1 unit of x offset from the AI's centre turns the AI to one
						// side; within ±1 it keeps yRotation 0.
						float delta = carTransform.position.x - aiController.transform.position.x;
						if (delta > 1f) {
							aiController.yRotation = 1f;
						} else if (delta >= -1f) {
							aiController.yRotation = 0f;
						} else {
							aiController.yRotation = -1f;
						}
					}
				} else if (speedDifference < 35f && collisionType == CollisionType.BACK) {
					// The player is hit from behind. The AI takes the player's speed minus 2 (at
					// least 0): a player at 40 leaves the AI at 38.
					carStatus = CarStatus.SMALL_HIT;
					if (!aiController.isCrashed) {
						GameController.instance.recordCrash (collisionType, aiController, false);
						CameraController.instance.shakeCamera (currentSpeed);
						soundController.playFromPool (aiController.hornType);
						soundController.playFromPool (AudioType.HIT);
						aiController.speed = Mathf.Max (0, currentSpeed - 2f);
						aiController.isCrashed = true;
						aiController.switchStops (true);
						float delta = carTransform.position.x - aiController.transform.position.x;
						if (delta > 1f) {
							aiController.yRotation = 1f;
						} else if (delta < -1f) {
							aiController.yRotation = -1f;
						} else {
							aiController.yRotation = 0f;
						}
					}
				}

			}
		}

	}

	/// <summary>
	/// Ends the contact: it restores the strafe speed changed by side hits and clears SMALL_HIT.
	/// Other states are left as they are.
	/// </summary>
	public void AIColliderExit() {
		currentStrafeSpeed = carData.upgradedHandling;
		if (carStatus == CarStatus.SMALL_HIT) {
			carStatus = CarStatus.NORMAL;
		}
	}

	/// <summary>
	/// Called every frame while the contact lasts. Side contacts limit strafing through the
	/// handlers below. A front contact keeps the player at least 1 slower than the AI and behind
	/// its rear, unless the player is crashed or blinking.
	/// </summary>
	public void AIColliderStay(CollisionType collisionType, AIController aiController) {
		if (collisionType == CollisionType.RIGHT) {
			handleRightSideHit ();
		} else if (collisionType == CollisionType.LEFT) {
			handleLeftSideHit ();
		} else if (collisionType == CollisionType.FRONT && GameController.gameStatus == GameStatus.INGAME && carStatus != CarStatus.CRASHED && carStatus != CarStatus.BLINKING) {
			currentSpeed = Mathf.Max (0, Mathf.Min (currentSpeed, aiController.speed - 1f));
			Vector3 tempPos = carTransform.position;
			tempPos.z = Mathf.Min (tempPos.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);
			carTransform.position = tempPos;
		}
	}
		
	/// <summary>
	/// Coroutine that drops the RPM toward newRPM at upgradedAcceleration * 170 per second; an
	/// acceleration of 20 gives 3400 RPM per second. While isChangingGear is true, UpdatePlayer
	/// skips gas acceleration, the natural slowdown and the RPM recompute. If the RPM is already at
	/// or below the target, the flag clears in the same call.
	/// </summary>
	IEnumerator changeGear(float newRPM) {
		isChangingGear = true;
		while(currentRPM > newRPM) {
			currentRPM -= cachedCarData.upgradedAcceleration * Time.deltaTime * 170;
			yield return new WaitForEndOfFrame ();
		}
		isChangingGear = false;
	}

	/// <summary>
	/// Runs after movement each frame. It re-arms the side latch, then clamps x to the edge, snaps
	/// rotation to identity and triggers hitRoadSide once per contact.
	/// </summary>
	private void checkRoadCollission(){
		if (!canHitRoadSide) {
			// The 0.25 margin means a car scraping the edge does not re-arm and hit again every
			// frame.
			if (carTransform.position.x < availableRoadWidth - 0.25f && carTransform.position.x > -availableRoadWidth + 0.25f) {
				canHitRoadSide = true;
			}
		}
		if (carTransform.position.x > availableRoadWidth) {
			carTransform.position = new Vector3(availableRoadWidth, carTransform.position.y, carTransform.position.z);
			carTransform.rotation = Quaternion.identity;
			if (canHitRoadSide) {
				canHitRoadSide = false;
				hitRoadSide ();
			}
		} else if (carTransform.localPosition.x < -availableRoadWidth) {
			carTransform.position = new Vector3(-availableRoadWidth, carTransform.position.y, carTransform.position.z);
			carTransform.rotation = Quaternion.identity;
			if (canHitRoadSide) {
				canHitRoadSide = false;
				hitRoadSide ();
			}
		}
	}

	/// <summary>
	/// Moves the light probe anchor, which is unparented in prepareForGame, toward the dark zone
	/// over 0.15 s; the tire renderers sample lighting through this anchor.
	/// </summary>
	public void enterDarkZone() {
		Go.to (lightProbeAnchor, 0.15f, new GoTweenConfig ().position (LevelController.instance.darkZoneTransform.position, false));
	}

	public void enterLightZone() {
		Go.to (lightProbeAnchor, 0.15f, new GoTweenConfig ().position (LevelController.instance.lightZoneTransform.position, false));
	}

	public void ExtraTimeColliderEnter() {
		GameController.extraTimeRoadStarted ();
	}

	public void ExtraTimeColliderExit() {
		GameController.extraTimeRoadEnded ();
	}

	/// <summary>
	/// z divided by 1000, so z 2500 reports 2.5.
	/// </summary>
	public float getDistance(){
		return carTransform.position.z/ 1000f;
	}

	public Vector3 getPosition(){
		return carTransform.position;
	}

	/// <summary>
	/// Sets SMALL_HIT for 0.5 s. It reverts only if the status is still SMALL_HIT, so a crash or
	/// blink that starts during the wait is kept.
	/// </summary>
	IEnumerator handleFrontSideHit(){
		carStatus = CarStatus.SMALL_HIT;
		yield return new WaitForSeconds (0.5f);
		if (carStatus == CarStatus.SMALL_HIT) {
			carStatus = CarStatus.NORMAL;
		}
	}

	/// <summary>
	/// While touching a car on the left, a positive steering angle keeps full strafe speed (120);
	/// any other steering drops it to 5 so the car barely moves sideways. Speed also drops by 1.3
	/// per second of contact.
	/// </summary>
	private void handleLeftSideHit() {
		if (InputController.steeringAngle > 0f) {
			currentStrafeSpeed = 120f;
		} else {
			currentStrafeSpeed = 5f;
		}
		currentSpeed -= 1.3f * Time.deltaTime;
	}

	/// <summary>
	/// Mirror of the left-side handler: here a negative steering angle allows full strafe speed.
	/// </summary>
	private void handleRightSideHit() {
		if (InputController.steeringAngle < 0f) {
			currentStrafeSpeed = 120f;
		} else {
			currentStrafeSpeed = 5f;
		}
		currentSpeed -= 1.3f * Time.deltaTime;
	}

	/// <summary>
	/// The branches are checked in order. Braking at 80 or more starts a brake skid on both tires.
	/// At 100 or more, steering past ±0.94 skids only the outer rear tire. Otherwise all skids
	/// clear once speed is below 30, no brake skid is active, or the brake is released. So a brake
	/// skid started at 90 keeps going while the brake is held down to 30.
	/// </summary>
	private void handleSkid() {
		if (currentSpeed >= 80f && InputController.isBrakePressed) {
			skidRightEnabled = true;
			skidLeftEnabled = true;
			skidBrakeEnabled = true;
		} else if (currentSpeed >= 100f && steeringAngle > 0.94f) {
			skidRightEnabled = false;
			skidLeftEnabled = true;
			skidBrakeEnabled = false;
		} else if (currentSpeed >= 100f && steeringAngle < -0.94f) {
			skidRightEnabled = true;
			skidLeftEnabled = false;
			skidBrakeEnabled = false;
		}else if (currentSpeed < 30f || !skidBrakeEnabled || !InputController.isBrakePressed) {
			skidRightEnabled = false;
			skidLeftEnabled = false;
			skidBrakeEnabled = false;
		}
		// isSkidding is shared by all three skid kinds, so the brake sound or SKID sound starts
		// only once per skid episode. It is cleared only when every flag is off.
		if (skidBrakeEnabled) {
			if (!isSkidding) {
				isSkidding = true;
				soundController.startBrakeSound ();
			}
		} else {
			if (isSkidding) {
				soundController.endBrakeSound ();
			}
		}
		if (skidLeftEnabled) {
			if (!isSkidding) {
				isSkidding = true;
				soundController.playFromPool (AudioType.SKID);
			}
			// Smoke plays only above the lowest quality level; the trail marks are emitted at
			// every level.
			if (DataController.instance.qualityLevel > 0) {
				skidLeftSmoke.Play ();
			}
			skidLeftTrail.Emit = true;
		} else {
			skidLeftTrail.Emit = false;
		}
		if (skidRightEnabled) {
			if (!isSkidding) {
				isSkidding = true;
				soundController.playFromPool (AudioType.SKID);
			}
			if (DataController.instance.qualityLevel > 0) {
				skidRightSmoke.Play ();
			}
			skidRightTrail.Emit = true;
		} else {
			skidRightTrail.Emit = false;
		}
		if (!skidLeftEnabled && !skidRightEnabled && !skidBrakeEnabled ) {
			isSkidding = false;
		}
	}

	/// <summary>
	/// Shakes the camera and cuts speed by 15, but never below baseSpeed: at 30 the car drops to
	/// 25.
	/// </summary>
	void hitRoadSide(){
		CameraController.instance.shakeCamera (currentSpeed);
		totalGasDuration = 0f;
		currentSpeed = Mathf.Max (baseSpeed, currentSpeed - 15f);
		soundController.playFromPool (AudioType.HIT);
	}

	/// <summary>
	/// Loads the _low prefab variant at quality level 0. colorID, decalID and tireID index into the
	/// car's available lists. The opponent shaders are swapped in before prepareForGame builds the
	/// effects.
	/// </summary>
	public static CarController InstantiateOpponent(string model, int colorID, int decalID, int tireID, string plate){
		string prefabName;
		if (DataController.instance.qualityLevel > 0) {
			prefabName = "Cars/" + model;
		} else {
			prefabName = "Cars/" + model +"_low";
		}
		var car = ((GameObject)GameObject.Instantiate (Resources.Load (prefabName) as GameObject)).GetComponent<CarController> ();
		// At quality level 0 the shared PlateRenderer object is destroyed.
		if (DataController.instance.qualityLevel == 0) {
			Destroy (PlateRenderer.instance.gameObject);
		}

		car.carType = CarType.OPPONENT;
		car.setColor(car.carData.availableColors [colorID]);
		car.setDecal(car.carData.availableDecals[decalID]);
		car.setTires (car.carData.availableTires [tireID]);
		car.setPlate (plate);
		car.SetOpponentShaders ();
		car.prepareForGame ();
		return car;
	}

	/// <summary>
	/// size.x is taken as the width and size.y as the length along z. Both must be set before
	/// prepareForGame, which derives availableRoadWidth from halfWidth.
	/// </summary>
	public static CarController InstantiatePlayer(string model){
		string prefabName;
		if (DataController.instance.qualityLevel > 0) {
			prefabName = "Cars/" + model;
		} else {
			prefabName = "Cars/" + model +"_low";
		}
		var car = ((GameObject)GameObject.Instantiate (Resources.Load (prefabName) as GameObject)).GetComponent<CarController> ();
		if (DataController.instance.qualityLevel == 0) {
			Destroy (PlateRenderer.instance.gameObject);
		}
		car.halfWidth = car.carData.size.x / 2f;
		car.halfLength = car.carData.size.y / 2f;

		car.carType = CarType.PLAYER;
		car.setColor (car.carData.lastSelectedColor);
		car.setDecal (car.carData.lastSelectedDecal);
		car.setTires (car.carData.lastSelectedTire);
		// Reads the plate saved for this model and writes it back through setPlate, which also
		// redraws it.
		car.setPlate (car.plate);
		car.prepareForGame ();
		return car;
	}

	/// <summary>
	/// Starts the blink state that UpdatePlayer or UpdateOpponent runs down and that makeVulnerable
	/// ends.
	/// </summary>
	private void makeInvulnerable() {
		carStatus = CarStatus.BLINKING;
		turnStopsOff ();
	}

	/// <summary>
	/// Turns back on every renderer except the ground light, far lights and stop lights, which the
	/// blink loop never touches. It also zeroes both blink timers so the next blink period starts
	/// fresh.
	/// </summary>
	private void makeVulnerable() {
		for (int i = 0, max = renderers.Length; i < max; i++) {
			if (renderers [i].gameObject.name != "light_ground" && renderers [i].gameObject.name != "far_lights" && renderers [i].gameObject.name != "stop_left" && renderers [i].gameObject.name != "stop_right" && renderers [i].gameObject.name != "stop_middle") {
				renderers [i].enabled = true;
			}
		}
		turnStopsOn ();
		currentBlinkDuration = 0;
		totalBlinkDuration = 0;
		carStatus = CarStatus.NORMAL;
	}

	void OnDisable() {
	}

	/// <summary>
	/// Reads the size and exhaust positions straight from the model data, so it works in the editor
	/// without prepareForGame. The 1.5-high box is centred at 0.75 so it rests on the ground.
	/// </summary>
	void OnDrawGizmosSelected() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(new Vector3(0f, 0.75f, 0f), new Vector3(ApplicationController.getCarWithModel(model).size.x, 1.5f, ApplicationController.getCarWithModel(model).size.y));
		foreach (Vector3 pos in ApplicationController.getCarWithModel(model).exhaustPositions) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube (pos, (Vector3.one * 0.05f));
		}
	}

	void OnEnable() {
	}

	/// <summary>
	/// Plays the sound and every muzzle particle only above quality level 0. prepareForGame creates
	/// one particle per exhaust position.
	/// </summary>
	private void playMuzzle() {
		if (DataController.instance.qualityLevel > 0) {
			soundController.playFromPool (AudioType.MUZZLE);
			for (int i = 0; i < muzzleParticleSystems.Length; i++) {
				muzzleParticleSystems [i].Play ();
			}
		}
	}

	/// <summary>
	/// The order matters: carTransform must be cached before prepareSkids parents effects to it and
	/// before shadowXOffset is measured. halfWidth must already be set for availableRoadWidth.
	/// </summary>
	private void prepareForGame() {
		inGame = true;
		layerOfAI_BACK = LayerMask.NameToLayer("AI_BACK");
		layerOfAI_FRONT = LayerMask.NameToLayer("AI_FRONT");
		layerOfAI_LEFT = LayerMask.NameToLayer("AI_LEFT");
		layerOfAI_RIGHT = LayerMask.NameToLayer("AI_RIGHT");
		layerOfEXTRA_TIME = LayerMask.NameToLayer("EXTRA_TIME");
		layerOfEXTRA_TILECOLLIDER = LayerMask.NameToLayer("Tiles");
		carTransform = transform;
		hasExtraLife = carData.hasExtraLife;
		gameFlareController = GetComponent<GameFlareController> ();
		xRotationFactor = carData.xRotationFactor;
		currentStrafeSpeed = carData.upgradedHandling;
		soundController = SoundController.instance;
		availableRoadWidth = roadWidth - halfWidth;
		shadowXOffset = shadowGameTransform.position.x - carTransform.position.x;
		if (shadowGarageTransform != null) {
			shadowGarageTransform.gameObject.SetActive (false);
		}
		soundController.setCarEngineSound (carData.engineSoundID);
		SoundController.instance.startCarEngineSound ();
		renderers = GetComponentsInChildren<MeshRenderer>();
		prepareSkids ();
		// Detached so tweens in enterDarkZone and enterLightZone can place it in the world without
		// it following the car.
		lightProbeAnchor.parent = null;
		lightProbeAnchor.position = LevelController.instance.lightZoneTransform.position;
		// Replaces any array set in the inspector with one muzzle effect per exhaust position; the
		// exhaust controllers below are built the same way.
		muzzleParticleSystems = new ParticleSystem[carData.exhaustPositions.Length];
		for (int i = 0; i < carData.exhaustPositions.Length; i++) {
			var muzzleParticle = (GameObject)GameObject.Instantiate (Resources.Load ("Effects/muzzle") as GameObject);
			muzzleParticle.transform.parent = carTransform;
			muzzleParticle.transform.localPosition = carData.exhaustPositions [i];
			muzzleParticleSystems [i] = muzzleParticle.GetComponent<ParticleSystem> ();
		}
		exhaustControllers = new ExhaustController[carData.exhaustPositions.Length];
		for (int i = 0; i < carData.exhaustPositions.Length; i++) {
			var exhaustPrefab = (GameObject)GameObject.Instantiate (Resources.Load ("Effects/exhaust") as GameObject);
			exhaustPrefab.transform.parent = carTransform;
			exhaustPrefab.transform.localPosition = carData.exhaustPositions [i];
			exhaustControllers [i] = exhaustPrefab.GetComponent<ExhaustController> ();
		}
		if (plateTransform != null) {
			Destroy (plateTransform.GetComponent<MeshCollider> ());
		}
		gameFlareController.prepare ();
	}

	/// <summary>
	/// Finds the rear tire containers by name ("back_left", "back_right"). The smoke is parented to
	/// the car at height 0.02, 0.2 behind the tire. The trails stay unparented, and Update moves
	/// them to the tire's world position every frame.
	/// </summary>
	private void prepareSkids() {
		foreach (Transform trans in tireContainers) {
			if (trans.name.Contains ("back_left")) {
				tireBackLeftTransform = trans;
				var instance = ((GameObject)GameObject.Instantiate (Resources.Load ("Effects/skidSmoke") as GameObject)).transform;
				instance.parent = carTransform;
				instance.position = new Vector3 (trans.position.x, 0.02f, trans.position.z - 0.2f);
				skidLeftSmoke = instance.GetComponent<ParticleSystem> ();
				GameObject skidTrailObj = (GameObject)GameObject.Instantiate (Resources.Load ("Effects/skidTrail") as GameObject);
				skidLeftTrailTransform = skidTrailObj.transform;
				skidLeftTrail = skidTrailObj.GetComponent<Trail> ();
			}
			if (trans.name.Contains ("back_right")) {
				tireBackRightTransform = trans;
				var instance = ((GameObject)GameObject.Instantiate (Resources.Load ("Effects/skidSmoke") as GameObject)).transform;
				instance.parent = carTransform;
				instance.position = new Vector3 (trans.position.x, 0.02f, trans.position.z - 0.2f);
				skidRightSmoke = instance.GetComponent<ParticleSystem> ();
				GameObject skidTrailObj = (GameObject)GameObject.Instantiate (Resources.Load ("Effects/skidTrail") as GameObject);
				skidRightTrailTransform = skidTrailObj.transform;
				skidRightTrail = skidTrailObj.GetComponent<Trail> ();
			}
		}
	}

	/// <summary>
	/// Used when speed falls below 10 in game. It puts the car back in front of the camera,
	/// blinking and invulnerable, at base speed and first gear, and restarts the engine sound.
	/// </summary>
	public void realignCar() {
		makeInvulnerable ();
		realignPosition ();
		currentSpeed = baseSpeed;
		currentStrafeSpeed = carData.upgradedHandling;
		currentGear = 1;
		turnStopsOff ();
		soundController.startCarEngineSound ();
	}

	void realignPosition() {
		// Places the car at x 0 and the camera's z minus the camera setting's z offset.
		carTransform.position = new Vector3 (0f, 0f, CameraController.instance.transform.position.z - CameraController.instance.currentCameraSettings.offsetZ);
	}

	/// <summary>
	/// Only in multiplayer while recording. It appends five floats per sample, in this fixed order:
	/// game time, x, z, pitch (eulerAngles.x), own score.
	/// </summary>
	public void recordData() {
		if (ApplicationController.gameType == GameType.MULTIPLAYER && GameController.isRecording && lastPositionSend < Time.time - 0.1f) {
			lastPositionSend = Time.time;
			GameController.multiplayerDataCar.Add (GameController.multiplayerGameTime);
			GameController.multiplayerDataCar.Add (carTransform.position.x);
			GameController.multiplayerDataCar.Add (carTransform.position.z);
			GameController.multiplayerDataCar.Add (carTransform.eulerAngles.x);
			GameController.multiplayerDataCar.Add (GameController.selfScore);
		}
	}

	/// <summary>
	/// Restores the start-of-race values: extra life, base speed, gear 1, gas timers, steering and
	/// rotation, with the car at the origin. carStatus is not changed here.
	/// </summary>
	public void resetCar() {
		hasExtraLife = carData.hasExtraLife;
		carTransform.position = Vector3.zero;
		currentSpeed = baseSpeed;
		currentStrafeSpeed = carData.upgradedHandling;
		currentGear = 1;
		turnStopsOff ();
		totalGasDuration = 0;
		maxGasDuration = 0;
		steeringAngle = 0;
		carTransform.localEulerAngles = Vector3.zero;
		resetPosition ();
		soundController.startCarEngineSound ();
	}

	void resetPosition() {
		carTransform.position = new Vector3 (0f, 0f, 0f);
	}

	/// <summary>
	/// Linear within each gear, starting from a base RPM: gear 3 at 90 gives 70 * (90 - 75) + 1100
	/// = 2150. Gear 1 at base speed 25 gives 0, and any gear outside 1 to 7 returns 0.
	/// </summary>
	private float rpmForSpeed() {
		if (currentGear == 1) {
			return 85f * (currentSpeed - speedAtGears [1]);
		} else if (currentGear == 2) {
			return 70f * (currentSpeed - speedAtGears [2]) + 400f;
		} else if (currentGear == 3) {
			return 70f * (currentSpeed - speedAtGears [3]) + 1100f;
		} else if (currentGear == 4) {
			return 70f * (currentSpeed - speedAtGears [4]) + 1600f;
		} else if (currentGear == 5) {
			return 70f * (currentSpeed - speedAtGears [5]) + 2000f;
		} else if (currentGear == 6) {
			return 70f * (currentSpeed - speedAtGears [6]) + 2400f;
		} else if (currentGear == 7) {
			return 70f * (currentSpeed - speedAtGears [7]) + 3150f;
		} else {
			return 0f;
		}
	}

	/// <summary>
	/// Renderer.material gives this renderer its own copy of the material, so the color does not
	/// spread to other cars. Inside a level the color first passes through
	/// LevelController.adjustedColor.
	/// </summary>
	public void setColor(CarColor color) {
		if (LevelController.instance != null) {
			GetComponent<Renderer> ().material.color = LevelController.instance.adjustedColor (color.color);
		} else {
			GetComponent<Renderer> ().material.color = color.color;
		}
	}

	/// <summary>
	/// A decal folder of "0" selects the plain body shader. Any other folder switches to the decal
	/// shader and loads Decals/&lt;folder&gt;/decal into _DecalTex.
	/// </summary>
	public void setDecal(CarDecal decal){
		if (decal.folder == "0") {
			GetComponent<Renderer> ().material.shader = bodyShader;
		} else {
			GetComponent<Renderer> ().material.shader = bodyWithDecalShader;
			GetComponent<Renderer> ().material.SetTexture ("_DecalTex", Resources.Load ("Decals/" + decal.folder + "/decal") as Texture2D);
		}
	}

	/// <summary>
	/// Sets a global shader value, so it reaches every material that reads _OpponentOpacity, not
	/// only this car's.
	/// </summary>
	public void SetOpacity(float opacity) {
		Shader.SetGlobalFloat (opponentOpacityShaderID, opacity);
	}

	/// <summary>
	/// Swaps each child shader for the one whose name has "Car" replaced by "Opponent"; Shader.Find
	/// returns null when no such shader exists.
	/// </summary>
	public void SetOpponentShaders() {
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		for (int i = 0, max = renderers.Length; i < max; i++) {
			renderers [i].material.shader = Shader.Find (renderers [i].material.shader.name.Replace ("Car", "Opponent"));
		}
		opponentOpacityShaderID = Shader.PropertyToID("_OpponentOpacity");
	}

	/// <summary>
	/// Saves the plate per model through DataController and redraws the shared plate text.
	/// </summary>
	public void setPlate(string newPlate) {
		plate = newPlate;
		PlateRenderer.instance.changeText (plate);
	}

	/// <summary>
	/// In game at quality level 0 every tire uses one low-poly model. Each container's old children
	/// are destroyed before a new tire is added. tires has room for four, so tireContainers must
	/// not hold more entries than that.
	/// </summary>
	public void setTires(CarTire tire) {
		string tirePath;
		if (MenuController.menuState == MenuState.INGAME && DataController.instance.qualityLevel == 0) {
			tirePath = "Tires/lowpoly/model1";
		} else {
			tirePath = "Tires/" + tire.folder + "/model";
		}
		var tirePrefab = (GameObject)Resources.Load (tirePath); 
		tires = new Transform[4];
		for (int i = 0; i < tireContainers.Length; i++) {
			Transform tireContainer = tireContainers [i];
			for (int j = tireContainer.childCount - 1; j >= 0; j--) {
				Destroy (tireContainer.GetChild (j).gameObject);
			}
			var tireGO = (GameObject)GameObject.Instantiate (tirePrefab);
			tires [i] = tireGO.transform;
			tireGO.transform.parent = tireContainer;
			// Scale is twice the container's height divided by 0.625996: a container at y 0.313
			// gets a scale of about 1.
			tireGO.transform.localScale = ((tireContainer.localPosition.y / 0.625996f) *2f) * Vector3.one;
			tireGO.transform.localPosition = Vector3.zero;
			tireGO.transform.localEulerAngles = Vector3.zero;
			tireGO.GetComponent<Renderer> ().useLightProbes = true;
			tireGO.GetComponent<Renderer> ().lightProbeAnchor = lightProbeAnchor;
			// Overwritten on each pass, so the last container's tire height is the one kept for
			// every tire.
			originalTireHeight = tireGO.transform.position.y;
		}
	}

	private void stopCar() {
		currentSpeed = 0;
	}

	public void turnExhaustOff(){
		foreach (ExhaustController controller in exhaustControllers) {
			controller.TurnOff ();
		}
	}

	public void turnExhaustOn() {
		foreach (ExhaustController controller in exhaustControllers) {
			controller.TurnOn ();
		}
	}

	/// <summary>
	/// 0.5 dims the stop lamps and 1 turns them fully on; the flare is toggled only after
	/// prepareForGame.
	/// </summary>
	public void turnStopsOff() {
		stopsRenderer.sharedMaterial.SetFloat (stopsFloatID, 0.5f);
		if (inGame) {
			gameFlareController.toggle (false);
		}
	}

	public void turnStopsOn() {
		stopsRenderer.sharedMaterial.SetFloat(stopsFloatID, 1f);
		if (inGame) {
			gameFlareController.toggle (true);
		}
	}

	/// <summary>
	/// Runs only in the in-game menu state and when not paused. After the car moves, the skid
	/// trails are set to the rear tires' x and z just above the ground.
	/// </summary>
	void Update() {
		if (MenuController.menuState == MenuState.INGAME && GameController.gameStatus != GameStatus.PAUSED) {
			if (carType == CarType.PLAYER) {
				UpdatePlayer ();
			} else {
				UpdateOpponent ();
			}
			skidLeftTrailTransform.position = new Vector3 (tireBackLeftTransform.position.x, 0.02f, tireBackLeftTransform.position.z);
			skidRightTrailTransform.position = new Vector3 (tireBackRightTransform.position.x, 0.02f, tireBackRightTransform.position.z);
		}
	}

	/// <summary>
	/// A crashed opponent coasts and loses 100 speed per second. Otherwise it blinks if needed and
	/// follows the received samples. Speed, yaw, roll, stop lights, skid marks, shadow, tires,
	/// opacity and the opponent score all come from those samples.
	/// </summary>
	void UpdateOpponent() {
		if (carStatus == CarStatus.CRASHED) {
			carTransform.Translate (new Vector3 (0f, 0f, currentSpeed) * Time.deltaTime * speedFactor);
			currentSpeed = Mathf.Max (currentSpeed - Time.deltaTime * 100, 0f);
		} else {
			if (carStatus == CarStatus.BLINKING) {
				if (currentBlinkDuration > singleblinkDuration) {
					for (int i = 0, max = renderers.Length; i < max; i++) {
						if (renderers [i].gameObject.name != "light_ground" && renderers [i].gameObject.name != "far_lights" && renderers [i].gameObject.name != "stop_left" && renderers [i].gameObject.name != "stop_right" && renderers [i].gameObject.name != "stop_middle") {
							renderers [i].enabled = !renderers [i].enabled;
						}
					}
					currentBlinkDuration = 0f;
				}
				currentBlinkDuration += Time.deltaTime;
				totalBlinkDuration += Time.deltaTime;
				if (totalBlinkDuration >= invulnerableDuration) {
					makeVulnerable ();
				}
			}
			// Steps through the queued samples until the next one lies after the current game
			// time; the one just passed is kept as a clone in previousCarPositionData.
			while (MultiplayerConnection.GameData.MultiplayerData.HasPositionDataLeft && (nextCarPositionData == null || nextCarPositionData.Time < GameController.multiplayerGameTime)) {
				if (nextCarPositionData != null) {
					previousCarPositionData = nextCarPositionData.Clone ();
				}
				nextCarPositionData = MultiplayerConnection.GameData.MultiplayerData.GetNextOppponentPosition ();
			}

			// Interpolates between the two samples by time: previous at t 1.0, x 0; next at t 1.1,
			// x 1; game time 1.05 gives factor 0.5 and x 0.5.
			if (previousCarPositionData != null && previousCarPositionData.Time >= 0) {
				Vector3 previousPosition = carTransform.position;
				carTransform.position = new Vector3 (
					Mathf.Lerp (previousCarPositionData.PosX, nextCarPositionData.PosX, (GameController.multiplayerGameTime - previousCarPositionData.Time) / (nextCarPositionData.Time - previousCarPositionData.Time)),
					0,
					Mathf.Lerp (previousCarPositionData.PosZ, nextCarPositionData.PosZ, (GameController.multiplayerGameTime - previousCarPositionData.Time) / (nextCarPositionData.Time - previousCarPositionData.Time))
				);

				// Speed is worked back from this frame's z motion, so that skid and other checks
				// use the same units as the player.
				currentSpeed = ((carTransform.position.z - previousPosition.z) / Time.deltaTime) / speedFactor;

				// Pitch is copied from the sample; yaw and roll come from this frame's sideways
				// speed.
				Quaternion targetRotation = Quaternion.Euler (
					nextCarPositionData.RotationX,
					((carTransform.position.x - previousPosition.x) / Time.deltaTime) / 1.5f,
					((carTransform.position.x - previousPosition.x) / Time.deltaTime) / 2
				);
				// Skips the update when the interpolation gave NaN, as it does when both samples
				// carry the same time.
				if (!float.IsNaN(targetRotation.x)) {
					carTransform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, Time.deltaTime * 10f);
					// The sample's pitch is the player's eulerAngles.x. Braking tilts to positive
					// angles and accelerating to negative ones, which eulerAngles reports near
					// 360, so the range 0 to 180 marks braking.
					if (nextCarPositionData.RotationX > 0 && nextCarPositionData.RotationX < 180f) {
						if (((carTransform.position.z - previousPosition.z) / Time.deltaTime) / speedFactor >= 100f) {
							skidLeftTrail.Emit = true;
							skidRightTrail.Emit = true;
						}
						turnStopsOn ();
					} else {
						skidLeftTrail.Emit = false;
						skidRightTrail.Emit = false;
						turnStopsOff ();
					}
					shadowGameTransform.eulerAngles = new Vector3 (0f, carTransform.eulerAngles.y, 0f);
					shadowGameTransform.position = new Vector3 (shadowXOffset + carTransform.position.x, 0, carTransform.position.z);
					for (int i = 0; i < 4; i++) {
						tires [i].position = new Vector3 (tireContainers [i].position.x, originalTireHeight, tireContainers [i].position.z);
					}
					// Fades the opponent as it nears the player: at 8 units or less it is at the
					// floor of 0.3, at 10 units it is 0.75, and from 12 units it is opaque.
					float opacity = Mathf.Clamp ((Vector3.Distance (carTransform.position, GameController.carController.carTransform.position) - 4f) / 8, 0.3f, 1f);
					SetOpacity (opacity);
					GameController.opponentScore = nextCarPositionData.Score;
				}
			}
		}
	}

	/// <summary>
	/// The player's per-frame update. It works out speed from gas, brake and nitro, shifts gear and
	/// sets RPM, then tilts the body from steering and moves the car. After that it applies the
	/// road clamp, engine pitch, skids, lane and speed timers, tire spin, blinking, auto-realign,
	/// score and recording.
	/// </summary>
	void UpdatePlayer() {
		// A crashed player, or one who has finished in multiplayer, coasts straight ahead and
		// loses 100 speed per second down to zero.
		if (carStatus == CarStatus.CRASHED || (ApplicationController.gameType == GameType.MULTIPLAYER && MultiplayerConnection.GameData.SelfFinished)) {
			totalGasDuration = 0;
			carTransform.eulerAngles = Vector3.zero;
			carTransform.Translate (new Vector3 (0f, 0f, currentSpeed) * Time.deltaTime * speedFactor);
			if (currentSpeed > 0) {
				currentSpeed = Mathf.Max (currentSpeed - Time.deltaTime * 100, 0f);
			}
			recordData ();
		}else {
			// Braking keeps speed at or above baseSpeed, except in SMALL_HIT, where a collision
			// may have pushed it lower. The nose tilts only while at least 1 above base.
			if (InputController.isBrakePressed && GameController.gameStatus == GameStatus.INGAME) {
				totalGasDuration = 0;
				currentSpeed -= cachedCarData.upgradedBraking * Time.deltaTime;
				if (carStatus != CarStatus.SMALL_HIT) {
					currentSpeed = Mathf.Max (currentSpeed, baseSpeed);
				}
				if (currentSpeed >= baseSpeed + 1) {
					xRotationSpeed = 1f;
				} else {
					xRotationSpeed = 0f;
				}
			turnStopsOn();
			} else {
				// The gain per second is upgradedAcceleration divided by a factor that grows with
				// each gear. An acceleration of 30 gives 30 in gear 1 and about 8.3 in gear 3;
				// nitro multiplies it by 4.
				if ((InputController.isGasPressed || GameController.isNitroDown) && GameController.gameStatus == GameStatus.INGAME) {
					float tempSpeed = currentSpeed;
					totalGasDuration += Time.deltaTime;
					maxGasDuration = Mathf.Max (maxGasDuration, totalGasDuration);
					float nitroFactor = GameController.isNitroActive ? 4 : 1;
					if (!isChangingGear) {
						turnStopsOff ();
						if (currentGear == 1) {
							currentSpeed += Time.deltaTime * cachedCarData.upgradedAcceleration * nitroFactor;
						} else if (currentGear == 2) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 1.9f) * nitroFactor;
						} else if (currentGear == 3) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 3.6f) * nitroFactor;
						} else if (currentGear == 4) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 6.4f) * nitroFactor;
						} else if (currentGear == 5) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 8f) * nitroFactor;
						} else if (currentGear == 6) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 11f) * nitroFactor;
						} else if (currentGear == 7) {
							currentSpeed += Time.deltaTime * (cachedCarData.upgradedAcceleration / 15f) * nitroFactor;
						}
						// Without nitro, speed that crosses the maximum this frame is clamped to
						// it. Speed already above the maximum (left over from nitro) is held at
						// its previous value and then falls under the natural slowdown. With nitro
						// the cap is the maximum plus 50.
						if (!GameController.isNitroActive) {
							if (tempSpeed <= cachedCarData.upgradedMaxSpeed && currentSpeed > cachedCarData.upgradedMaxSpeed) {
								currentSpeed = cachedCarData.upgradedMaxSpeed;
							} else if (tempSpeed > cachedCarData.upgradedMaxSpeed) {
								currentSpeed = tempSpeed;
							}
						} else {
							currentSpeed = Mathf.Min (currentSpeed, cachedCarData.upgradedMaxSpeed + 50);
						}


						xRotationSpeed = -1f;
					} else {
						xRotationSpeed = 0f;
					}
				} else {
					totalGasDuration = 0;
					turnStopsOff ();
					xRotationSpeed = 0f;
				}
			}
			// Natural slowdown of 1.5 per second above base speed, paused during a gear change.
			if (currentSpeed > baseSpeed && !isChangingGear) {
				currentSpeed -= 1.5f * Time.deltaTime;
			}

			// At most one gear change per frame. Upshifts start changeGear with a lower RPM
			// target; downshifts just switch gear. Speeds exactly at a threshold, such as 175 in
			// gear 7, keep the current gear.
			if (currentGear == 1 && currentSpeed > 50) {
				currentGear = 2;
				StartCoroutine (changeGear (900f));
			} else if (currentGear == 2 && currentSpeed > 75){
				currentGear = 3;
				StartCoroutine (changeGear (1200f));
				playMuzzle ();
			} else if (currentGear == 3 && currentSpeed > 102){
				currentGear = 4;
				StartCoroutine (changeGear (1500f));
				playMuzzle ();
			} else if (currentGear == 4 && currentSpeed > 130){
				currentGear = 5;
				StartCoroutine (changeGear (1800f));
				playMuzzle ();
			} else if (currentGear == 5 && currentSpeed > 150){
				currentGear = 6;
				StartCoroutine (changeGear (2100f));
			} else if (currentGear == 6 && currentSpeed > 175){
				currentGear = 7;
				StartCoroutine (changeGear (2400f));
			} else if (currentGear == 7 && currentSpeed < 175){
				currentGear = 6;
				playMuzzle ();
			} else if (currentGear == 6 && currentSpeed < 150){
				currentGear = 5;
				playMuzzle ();
			} else if (currentGear == 5 && currentSpeed < 130){
				currentGear = 4;
			} else if (currentGear == 4 && currentSpeed < 102){
				currentGear = 3;
			} else if (currentGear == 3 && currentSpeed < 75){
				currentGear = 2;
				playMuzzle ();
			} else if (currentGear == 2 && currentSpeed < 50){
				currentGear = 1;
			}
			if (!isChangingGear) {
				currentRPM = rpmForSpeed ();
			}
			if (GameController.gameStatus == GameStatus.INGAME) {
				steeringAngle = InputController.steeringAngle;
			}
			// At speed 100 the roll speed is 4 + 5 = 9 and the yaw speed 3 + 3.5 = 6.5. Full
			// steering then asks for 9 degrees of roll (times the camera multiplier) and 6.5 of
			// yaw.
			zRotationSpeed = zRotationConstant + currentSpeed * zRotationFactor;
			yRotationSpeed = yRotationConstant + currentSpeed * yRotationFactor;
			zRotationAngle = steeringAngle * zRotationSpeed * zRotationCameraMultiplier;
			yRotationAngle = steeringAngle * yRotationSpeed;
			xRotationAngle = xRotationSpeed * xRotationFactor;
			targetRotation = Quaternion.Euler (xRotationAngle, yRotationAngle, zRotationAngle);
			// Eases toward the target each frame, covering a fraction of deltaTime * 10 of the
			// remaining gap.
			carTransform.rotation = Quaternion.Slerp(carTransform.rotation, targetRotation, Time.deltaTime * yanaYatmaSmooth);
			// rotation.z is the quaternion component, not an Euler angle, so sideways speed
			// follows the body's roll built just above. Dividing by zRotationCameraMultiplier roughly
			// cancels that multiplier, so it changes how far the car leans but not how fast it
			// strafes.
			velocity = new Vector3 (carTransform.rotation.z * currentStrafeSpeed / zRotationCameraMultiplier, 0f, currentSpeed * speedFactor);
			// In a starting multiplayer race the car stays still until the shared clock passes
			// zero.
			if (GameController.gameStatus != GameStatus.STARTING || ApplicationController.gameType != GameType.MULTIPLAYER || GameController.multiplayerGameTime > 0f) {
				// Height is tan of the roll angle times half of halfWidth, so a lean lifts the
				// body: 9 degrees of roll with halfWidth 1 raises it about 0.08.
				carTransform.position = new Vector3 (
					carTransform.position.x + velocity.x * Time.deltaTime,
					Mathf.Tan (Mathf.Abs (Mathf.DeltaAngle (carTransform.eulerAngles.z, 0f)) * Mathf.Deg2Rad) * halfWidth * 0.5f,
					carTransform.position.z + velocity.z * Time.deltaTime
				);
			}
			shadowGameTransform.eulerAngles = new Vector3 (0f, carTransform.eulerAngles.y, 0f);
			shadowGameTransform.position = new Vector3 (shadowXOffset + carTransform.position.x, 0, carTransform.position.z);
			checkRoadCollission ();
			// Pitch is RPM / 3000 + 1 plus the car's modifier, so 1500 RPM gives 1.5 plus the
			// modifier.
			soundController.setCarEngineSoundPitch(currentRPM / maxRPM + 1 + cachedCarData.enginePitchModifier);
			handleSkid ();
			// In two-lane time attack, x below -0.5 counts as the opposite lane. The current run
			// resets when the car leaves it, while the final total keeps adding up.
			if (ApplicationController.gameType == GameType.TIME_ATTACK && ApplicationController.laneType == LaneType.TWOLANES) {
				if (carTransform.position.x < -0.5f) {
					GameController.currentOppositeLaneDuration += Time.deltaTime;
					GameController.finalWrongLaneDuration += Time.deltaTime;
				} else {
					GameController.currentOppositeLaneDuration = 0f;
				}
			}

			if (currentSpeed >= 100f) {
				GameController.finalHighspeedDuration += Time.deltaTime;
			}

			// Travel divided by the tire height gives the spin angle in radians, and the factor
			// turns it into degrees for Rotate. Even and odd indices spin with opposite sign.
			for (int i = 0; i < 4; i++) {
				tires [i].position = new Vector3(tireContainers [i].position.x, originalTireHeight, tireContainers [i].position.z);
				float rotation;
				if (i % 2 == 0) {
					rotation = (currentSpeed * speedFactor * Time.deltaTime) / originalTireHeight * -57.32f;
				} else {
					rotation = (currentSpeed * speedFactor * Time.deltaTime) / originalTireHeight * 57.32f;
				}
				tires [i].Rotate (0f, 0f, rotation);
			}

			if (MenuController.menuState == MenuState.INGAME) {
				if (carStatus == CarStatus.BLINKING) {
					if (currentBlinkDuration > singleblinkDuration) {
						for (int i = 0, max = renderers.Length; i < max; i++) {
							if (renderers [i].gameObject.name != "light_ground" && renderers [i].gameObject.name != "far_lights" && renderers [i].gameObject.name != "stop_left" && renderers [i].gameObject.name != "stop_right" && renderers [i].gameObject.name != "stop_middle") {
								renderers [i].enabled = !renderers [i].enabled;
							}
						}
						currentBlinkDuration = 0f;
					}
					currentBlinkDuration += Time.deltaTime;
					totalBlinkDuration += Time.deltaTime;
					if (totalBlinkDuration >= invulnerableDuration) {
						makeVulnerable ();
					}
				}
				// Dropping below 10 outside the start, and while neither crashed nor blinking,
				// realigns the car in front of the camera.
				if (currentSpeed < 10 && GameController.gameStatus != GameStatus.STARTING && carStatus != CarStatus.CRASHED && carStatus != CarStatus.BLINKING) {
					realignCar ();
				}
				// Adds speed cubed times 0.000001 each frame above 60: at 100 that is 1 point per
				// frame at normal time scale.
				if (currentSpeed > 60f) {
					GameController.selfScore += currentSpeed * currentSpeed * currentSpeed * 0.000001f * Time.timeScale;
				}
				recordData ();
			}
		}
	}

	/// <summary>
	/// Lazily wraps the model's data once; later reads reuse the same object.
	/// </summary>
	public CachedCarData cachedCarData {
		get {
			if (_cachedCarData == null) {
				CarData carData = ApplicationController.getCarWithModel (model);
				_cachedCarData = new CachedCarData (carData);
			}
			return _cachedCarData; 
		}
	}

	/// <summary>
	/// Looks up the model data on every read and keeps the result in _carData.
	/// </summary>
	public CarData carData {
		get { 
			return _carData = ApplicationController.getCarWithModel (model); 
		}
	}

	/// <summary>
	/// Stored per model in DataController, so every car of the same model shares one plate.
	/// </summary>
	public string plate {
		get {
			return DataController.instance.getPlateForCar (model);
		}
		set {
			DataController.instance.setPlateForCar (model, value);
		}
	}

	/// <summary>
	/// The car's footprint on the road plane: x and z of the lower corner, then the width and
	/// length. At x 2, z 50 with half sizes 1 and 2 this gives (1, 48, 2, 4).
	/// </summary>
	public Rect rect {
		get {
			return new Rect (carTransform.position.x - halfWidth, carTransform.position.z - halfLength, halfWidth*2f, halfLength*2f);
		}
	}
}

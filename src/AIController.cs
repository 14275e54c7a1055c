/*
 * Drives one traffic car while it is active. Each frame it moves the car along z at its speed in
 * the direction it faces, slows it behind a slower car ahead, and lets a same-direction car change
 * lanes once as it nears the player. It returns the car to the traffic controller once it leaves a
 * window around the player. In LateUpdate it tests overlap of two x/z rectangles against the
 * player's car and reports enter, stay and exit to that car's controller. Setup must run before
 * the car is activated, because Update and the collision checks use the player car and transform
 * that Setup caches.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
 
public class AIController : MonoBehaviour
{
	public Transform aiTransform;
	public Transform lightProbeAnchor;
	public float halfLength;
	public float halfWidth;
	[NonSerialized]
	public int currentLaneIndex;
	public Transform[] tireTransforms;
	public Transform shadowTransform;
	
	/// <summary>
	/// Start x of the current lane change, used as the lerp origin by changeLaneMovement.
	/// </summary>
	private float previousLanePosition;
	private Transform playerTransform;
	[NonSerialized]
	public TrafficController trafficController;
	private CarController carController;
	[NonSerialized]
	public float speed;
	[NonSerialized]
	public bool didSwitchLane;
	
	public AIType type;
	[NonSerialized]
	public bool willSwitchLane;
	[NonSerialized]
	public bool isActive;
	private bool _canBlink;
	private bool _isCrashed;
	private float singleblinkDuration = 0.1f;
	private float invulnerableDuration = 1f;
	
	private int checkFrontCarTimer;
	[NonSerialized]
	public float yRotation;
	public AudioType hornType;
	
	private AIController frontCar;
	[NonSerialized]
	public float currentBlinkDuration;
	[NonSerialized]
	public float totalBlinkDuration;
	public MeshRenderer[] renderers;
	
	public Renderer blinkerLeft;
	public Renderer blinkerRight;
	public Renderer stopsLeft;
	public Renderer stopsRight;
	private float blinkerDuration = 0.3f;
	/// <summary>
	/// Set when the car is flagged crashed, so the hazard blink phase starts from that moment.
	/// </summary>
	private float signalsBeginTime;
	
	[NonSerialized]
	public bool isSameDirection = true;
	public bool canSwitchLane = true;
	private float laneChangeDuration = 3f;
	private float laneChangeMovementBeginTime;
	private bool isPlayerFront = true;
	
	private bool isPlayerBehind;
	[NonSerialized]
	public bool isColliderEnabled = true;
	private bool isColliding;
	/// <summary>
	/// NONE means no overlap last frame; any other value makes the next overlapping frame report
	/// Stay instead of Enter.
	/// </summary>
	private CollisionType lastCollision = CollisionType.NONE;
	
	[NonSerialized]
	public bool canGiveScore = true;
	
	// Only used in multiplayer mode
	public int multiplayerIndex;
	public List<int> multiplayerCrashedOffsets = new List<int>();
	
	public float multiplayerPositionMin;
	public float multiplayerPositionMax;
	public float multiplayerSinOffset;
	public int multiplayerOffset;
	
	/// <summary>
	/// Cached near the end of Update, so handleLaneChange, which runs earlier in Update, reads the
	/// previous frame's values.
	/// </summary>
	private float positionZ;
	private float distanceX;
	private float playerPositionZ;
	private float distanceToPlayer;
	private bool shouldTiresRotate;
	
	#region Private Methods
	/// <summary>
	/// Records the start time and start x before the coroutine starts, because the coroutine reads
	/// both fields on every frame.
	/// </summary>
	void changeLane (int newLaneIndex)
	{
		currentLaneIndex = newLaneIndex;
		laneChangeMovementBeginTime = Time.time;
		previousLanePosition = aiTransform.position.x;
		
		StartCoroutine(changeLaneMovement());
	}
	
	IEnumerator changeLaneMovement () {
		
		// Runs for laneChangeDuration seconds; at 1.5 s of 3 s the lerp fraction is 0.5, so x is
		// halfway between the old x and the target lane position.
		while(Time.time <= laneChangeMovementBeginTime + laneChangeDuration) {
			
			var elapsedTime = Time.time - laneChangeMovementBeginTime;
			var newX = trafficController.lanePositions[currentLaneIndex];
			
			// The blinker side comes from the target lane's x compared with the start x: a lower
			// target x lights the left blinker.
			if(newX < previousLanePosition) {
				// With blinkerDuration 0.3 the period is 0.6 s, and the blinker is lit for the
				// first 0.3 s of each period.
				if (elapsedTime % (blinkerDuration * 2) < blinkerDuration) {
					if (!blinkerLeft.enabled)
						blinkerLeft.enabled = true;
				} else {
					if (blinkerLeft.enabled)
						blinkerLeft.enabled = false;
				}
			} else {
				if (elapsedTime % (blinkerDuration * 2) < blinkerDuration) {
					if (!blinkerRight.enabled)
						blinkerRight.enabled = true;
				} else {
					if (blinkerRight.enabled)
						blinkerRight.enabled = false;
				}
			}
			
			var newPosition = aiTransform.position;
			newPosition.x = Mathf.Lerp(previousLanePosition, newX, (Time.time - laneChangeMovementBeginTime) / laneChangeDuration);
			aiTransform.position = newPosition;
			yield return null;
		}
		
		// Both blinkers are switched off at the end so neither stays lit after the move.
		blinkerLeft.enabled = false;
		blinkerRight.enabled = false;
	}
	
	void checkCollisions () {
		// Rect y holds world z, so the overlap is measured on the ground plane.
		if(isColliderEnabled && rect.Overlaps(carController.rect)) {
			if(lastCollision == CollisionType.NONE) {
				// These are the overlap depths on each side. Example: AI x 0..2, z 10..14 and
				// player x 1.5..3.5, z 12..16 give rightX 0.5 and topZ 2. The smaller x overlap
				// makes it a side hit, and the AI center x 1 being below 2.5 makes it LEFT.
				float leftX = carController.rect.max.x - rect.min.x;
				float rightX = rect.max.x - carController.rect.min.x;
				float topZ = rect.max.y - carController.rect.min.y;
				float bottomZ = carController.rect.max.y - rect.min.y;
				
				if(Mathf.Min(topZ, bottomZ) < Mathf.Min(rightX, leftX)) {
					if(rect.center.y > carController.rect.center.y)
						lastCollision = CollisionType.FRONT;
					else 
						lastCollision = CollisionType.BACK;
				} else {
					if(rect.center.x >  carController.rect.center.x)
						lastCollision = CollisionType.RIGHT;
					else
						lastCollision = CollisionType.LEFT;
				}
				
				// Enter is reported only on the first overlapping frame.
				carController.AIColliderEnter(lastCollision, this);
			} else {
				carController.AIColliderStay(lastCollision, this);
			}
		} else {
			// Exit fires once, when the overlap ends or the collider is disabled.
			if(lastCollision != CollisionType.NONE) {
				lastCollision = CollisionType.NONE;
				carController.AIColliderExit();
			}
		}
	}
	
	void checkFrontCar () {
		frontCar = trafficController.getNextCar(this);
		if(frontCar != null) {
			if(frontCar.speed < speed) {
				float distanceToFrontCar;
				// The gap is measured bumper to bumper, with the subtraction flipped for oncoming
				// traffic.
				if(isSameDirection)
					distanceToFrontCar = frontCar.aiTransform.position.z - frontCar.halfLength - aiTransform.position.z - halfLength;
				else 
					distanceToFrontCar = aiTransform.position.z - frontCar.halfLength - frontCar.aiTransform.position.z - halfLength;
				
				if(distanceToFrontCar < 25) {
					// A gap of 0 or less gives t = 1, so speed snaps to frontCar.speed - 3, while
					// a gap of 10 gives t = 10/110, about 0.09. Because this is repeated every
					// frame, speed converges toward the target.
					speed = Mathf.Lerp(speed, frontCar.speed - 3, 10 / (10 + Mathf.Max(0, distanceToFrontCar * 10)));
					switchStops(true);
				} 
			} else {
				// Brake lights go off only when the front car is not slower; a slower car more
				// than 25 away leaves them as they are.
				switchStops(false);
			}
		}
	}
	
	/**
	 *  @desc Moves the light probe anchor to the dark zone position
	 */
	public void enterDarkZone () {
		Go.to(lightProbeAnchor, 0.15f, new GoTweenConfig().position(LevelController.instance.darkZoneTransform.position));
	}

	/**
	 *  @desc Moves the light probe anchor to the light zone position
	 */
	public void enterLightZone () {
		Go.to(lightProbeAnchor, 0.15f, new GoTweenConfig().position(LevelController.instance.lightZoneTransform.position));
	}
	
	/// <summary>
	/// Lanes 0 and 3 always turn inward, and lane 2 goes to 3 in TWOLANES mode. Otherwise a random
	/// neighbour is picked, since Random.Range(0, 2) returns 0 or 1.
	/// </summary>
	int findLaneToSwitch () {
		if(currentLaneIndex == 0)
			return 1;
		else if(currentLaneIndex == 3)
			return 2;
		else if(currentLaneIndex == 2 && ApplicationController.laneType == LaneType.TWOLANES) 
			return 3;
		else {
			if(UnityEngine.Random.Range(0, 2) == 1)
				return currentLaneIndex + 1;
			else 
				return currentLaneIndex - 1;
		}
	}
	
	void handleLaneChange () {
		if(willSwitchLane) {
			if(!didSwitchLane) {
				if(distanceToPlayer < 77) {
					int newLaneIndex = findLaneToSwitch();
					if(newLaneIndex != currentLaneIndex) {
						// Set before the occupancy check, so a switch blocked by another car is
						// never retried.
						didSwitchLane = true;
						
						if(trafficController.getAICarInArea(newLaneIndex, positionZ, halfLength, halfLength, -55, 110) == null) {
							changeLane(newLaneIndex);
						}
					}
				}
			}
		} 
	}
	
	bool isCollidingFrontCar (AIController otherCar) {
		return (aiTransform.position.z + halfLength >= otherCar.transform.position.z - otherCar.halfLength);
	}
	#endregion
	
	/**
	 *  @desc Lastly performed method after all objects are updated in every frame
	 */
	void LateUpdate () {
		if(isActive) {
			// Collisions are tested only at speed 6 or higher.
			if(speed >= 6) {
				checkCollisions();
			}
		}
	}
	
	void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        // The box is 1.5 tall and raised 0.75 so it rests on the ground; its footprint matches
        // rect.
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0.75f, 0), new Vector3(halfWidth * 2, 1.5f, halfLength * 2));
	}
	
	/**
	 *  @desc Called to set aiCar facing direction and shadow depending on lane direction
	 */
	public void setSameDirection (bool isSame) {
		isSameDirection = isSame;
		
		if(isSame) {
			aiTransform.eulerAngles = new Vector3(0, 0, 0);
			shadowTransform.localScale = Vector3.one;
		} else {
			// Oncoming cars are turned 180 degrees and their shadow is mirrored in x to match.
			aiTransform.eulerAngles = new Vector3(0, 180, 0);
			shadowTransform.localScale = new Vector3(-1, 1, 1);
		}
	}
	public void Setup () {
		carController = GameController.carController;
        playerTransform = GameController.carController.transform;
        aiTransform = transform;
		// Detached so the light-zone tweens move the anchor in world space, independently of the
		// car.
		lightProbeAnchor.parent = null; 
		lightProbeAnchor.position = LevelController.instance.lightZoneTransform.position; 
		// This changes the shared material, so every renderer using it is affected.
		GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Mobile/Diffuse");
		
		if(blinkerLeft != null && blinkerRight != null) {
			_canBlink = true;
		}
		
		if(DataController.instance.qualityLevel == 2) {
			shouldTiresRotate = true;
		}
	}
	
	/**
	 *  @desc Turns on or off AI blinkers
	 *  @param A boolean for turning it on or off
	 */
	public void switchSignals (bool isOn) {
		// Only blinkerLeft is checked for null.
		if(blinkerLeft != null) {
			blinkerLeft.enabled = isOn;
			blinkerRight.enabled = isOn;
		}
	}
	
	/**
	 *  @desc Turns on or off AI stops
	 *  @param A boolean for turning it on or off
	 */
	public void switchStops (bool isOn) {
		// stopsLeft's state stands for both lights, and they are written only when it differs.
		if(stopsLeft.enabled != isOn) {
			stopsLeft.enabled = isOn;
			stopsRight.enabled = isOn;
		}
	}
	
	/**
	 *  @desc Updates AIController in every frame if it's active
	 */
	void Update () {
		if(isActive) {
			if(shouldTiresRotate) {
				// Assumes exactly four tire transforms.
				for(int i = 0; i < 4; i++) {
					float tireRotValue = speed * Time.deltaTime * 20;
					tireTransforms[i].Rotate(tireRotValue, 0, 0);
				}
			}
			
			// In multiplayer, z is advanced here only after a crash.
			if(ApplicationController.gameType != GameType.MULTIPLAYER || isCrashed) {
				Vector3 newAIPosition = aiTransform.position;
				if(isSameDirection) {
					// Example: speed 100 moves the car 52 units per second.
					newAIPosition.z += speed * Time.deltaTime * 0.52f;
				} else {
					newAIPosition.z -= speed * Time.deltaTime * 0.52f;
				}
				aiTransform.position = newAIPosition;
			}
			
			if(ApplicationController.gameType != GameType.MULTIPLAYER) {
				checkFrontCar();
				
				if(isSameDirection) {
					handleLaneChange();
				}
				
				// The car is recycled once it is more than 15 behind or 225 ahead of the player;
				// returning stops any further work on it this frame.
				if(aiTransform.position.z < playerTransform.position.z - 15 || aiTransform.position.z > playerTransform.position.z + 225) {
					trafficController.makeReusable(this);
					return;
				}
			}

			if(isCrashed) {
				if(speed > 0) {
					// Decelerates 20 per second, so a crash at 60 comes to rest after 3 s.
					speed  = Mathf.Max(0, speed - Time.deltaTime * 20);
					if(isSameDirection) {
						aiTransform.Rotate(new Vector3(0, yRotation * 5 * Time.deltaTime, 0), Space.World);
						aiTransform.position += new Vector3(yRotation * Time.deltaTime, 0, 0);
					}
				}
				
				// Blinking starts in multiplayer, below speed 5, or once pushed past x = ±6.
				// Renderers toggle about every 0.1 s, and after 1 s the car is recycled and any
				// contact with the player is released.
				if(ApplicationController.gameType == GameType.MULTIPLAYER || speed < 5 || (aiTransform.position.x > 6 || aiTransform.position.x < -6)) {
					if(currentBlinkDuration > singleblinkDuration) {
						for(int i = 0; i < renderers.Length; i++) {
							renderers[i].enabled = !renderers[i].enabled;
						}
						currentBlinkDuration = 0;
					}
					
					currentBlinkDuration += Time.deltaTime;
					totalBlinkDuration += Time.deltaTime;
					
					if(totalBlinkDuration >= invulnerableDuration) {
						if(ApplicationController.gameType != GameType.MULTIPLAYER) {
							trafficController.makeReusable(this);
						}
						if(lastCollision != CollisionType.NONE) {
							lastCollision = CollisionType.NONE;
							carController.AIColliderExit();
						}
					}
					// Returning here skips near-pass scoring while the car blinks.
					return;
				} else if(_canBlink) {
					var timeSinceBegin = Time.time - signalsBeginTime;
					if(timeSinceBegin % (blinkerDuration * 2) < blinkerDuration) {
						blinkerLeft.enabled = true;
						blinkerRight.enabled = true;
					} else {
						blinkerLeft.enabled = false;
						blinkerRight.enabled = false;
					}
				}
			}
			
			positionZ = aiTransform.position.z;
			playerPositionZ = playerTransform.position.z;
			// This is negative once the AI's front has passed the player's z; for example, AI z 50
			// with halfLength 2 against player z 53 gives -1.
			distanceToPlayer =  positionZ - playerPositionZ + halfLength;
			
			// Near passes count only above player speed 100, outside free ride, and with the
			// player in normal status.
			if(carController.currentSpeed > 100 && ApplicationController.gameType != GameType.FREE_RIDE) {
				if(carController.carStatus == CarStatus.NORMAL) {
					// canGiveScore is cleared on the first evaluation, so each car is judged at
					// most once while the flag stays false.
					if(canGiveScore && positionZ > 0 && distanceToPlayer < -0.5f) {
						distanceX = Mathf.Abs(aiTransform.position.x - playerTransform.position.x);
						canGiveScore = false;
						// The threshold is the sum of both half widths plus 0.8. The sign passed
						// is 1 when the AI is to the player's right.
						if(distanceX < halfWidth + carController.halfWidth + 0.8f) {
							if(aiTransform.position.x > playerTransform.position.x) {
								GameController.playerMadeNearPass(1);
							} else {
								GameController.playerMadeNearPass(-1);
							}
							SoundController.instance.playFromPool(AudioType.NEAR_PASS);
						}
					}
				}
			}
		}
	}
	
	public bool isCrashed {
		get {
			return _isCrashed;
		}
		// Each true assignment restarts the hazard blink phase, and in multiplayer it appends the
		// current offset again.
		set {
			_isCrashed = value;
			if(value) {
				signalsBeginTime = Time.time;
				if(ApplicationController.gameType == GameType.MULTIPLAYER) {
					multiplayerCrashedOffsets.Add(multiplayerOffset);
				}
			}
		}
	}
	
	/**
	 *  @desc Returns AI rectangle for collision
	 */
	public Rect rect {
		get {
			// Width and length are the full extents around the car's x/z center.
			return new Rect (aiTransform.position.x - halfWidth, aiTransform.position.z - halfLength, halfWidth * 2, halfLength * 2);
		}
	}
}

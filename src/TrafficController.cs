/*
 * Pools AI traffic cars. At Start every child AIController goes into usableAI. While in game,
 * Update spawns one car when fewer than maxAICount are active and the spawn interval has passed.
 * The car gets a random lane, a random pooled car and a distance 145–160 ahead of the player, and
 * the slot must pass isPositionSuitable. placeCar moves the car to activeAI and makeReusable moves
 * it back. getAICarInArea and getNextCar scan active cars in one lane for other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficController : MonoBehaviour {
	public List<AIController> activeAI;
	public List<AIController> usableAI;
	public int maxAICount = 5;
	public float AISpawnInterval = 0.4f;
	public float[] lanePositions;
	private float nextAISpawnTime;
	private CarController carController;
	private float minSpeed;
	private float maxSpeed;
	private static TrafficController _instance;
	private float minSpawnDistance = 145f;
	private float maxSpawnDistance = 160f;
	
	/// <summary>
	/// The window ends end past the front car's back point, firstCarZ + frontLength. It begins at
	/// begin from the first car's back when begin is negative, otherwise from that same front
	/// point. Example: firstCarZ 100, frontLength 5, halfLength 2, begin -10, end 20 gives the
	/// window 88 to 125.
	/// </summary>
	public AIController getAICarInArea(int laneIndex, float firstCarZ, float frontLength, float halfLength, float begin, float end) {
		float _frontCarBackZ = firstCarZ + frontLength;
		float _firstCarBackZ = firstCarZ - halfLength;
		
		float windowEnd = _frontCarBackZ + end;
		float windowBegin;
		if(begin < 0f) {
			windowBegin = _firstCarBackZ + begin;
		}
		else {
			windowBegin = _frontCarBackZ + begin;
		}
		float closestDistance = -1f;
		int aIIndex = 0;
		float _tempFirstCarZ = 0f;
		float _tempFirstCarFrontZ = 0f;
		float _tempFirstCarBackZ = 0f;
		for(int i=0;i<activeAI.Count;i++) {
			if(activeAI[i].currentLaneIndex == laneIndex) {
				_tempFirstCarZ = activeAI[i].transform.position.z;
				_tempFirstCarFrontZ = _tempFirstCarZ + activeAI[i].halfLength;
				_tempFirstCarBackZ = _tempFirstCarZ - activeAI[i].halfLength;
				if(windowBegin <= _tempFirstCarFrontZ && windowEnd >= _tempFirstCarBackZ) {
					// Among overlapping cars, keeps the one whose back Z is smallest.
					if(closestDistance == -1f || _tempFirstCarBackZ < closestDistance) {
						closestDistance = _tempFirstCarBackZ;
						aIIndex = i;
					}
				}
			}
		}
		// -1 marks no match. A chosen car is returned when its back Z is at least 0.
		if(closestDistance >= 0f) {
			return activeAI[aIIndex];
		}
		return null;
	}
	
	/// <summary>
	/// Finds the nearest car ahead in this car's travel direction: higher Z for same-direction
	/// cars, lower Z for oncoming ones. The strict comparisons skip thisCar itself. Cars 10000 or
	/// more away are not found.
	/// </summary>
	public AIController getNextCar(AIController thisCar) {
		int laneIndex = thisCar.currentLaneIndex;
		float positionZ = thisCar.aiTransform.position.z;
		float distance = 10000f;
		AIController nextCar = null;
		float aiCarZ = 0f;
		for(int i=0;i<activeAI.Count;i++) {
			if(activeAI[i].currentLaneIndex == laneIndex) {
				aiCarZ = activeAI[i].aiTransform.position.z;
				//same direction
				if(thisCar.isSameDirection) {
					if(aiCarZ > positionZ && aiCarZ - positionZ < distance) {
						distance = aiCarZ - positionZ;
						nextCar = activeAI[i];
					}
				}
				else {
					if(aiCarZ < positionZ && positionZ - aiCarZ < distance) {
						distance = positionZ - aiCarZ;
						nextCar = activeAI[i];
					}
				}
			}
		}
		return nextCar;
	}
	
	private IEnumerator increaseMaxAICount() {
		while(true) {
			yield return new WaitForSeconds(25f);
			maxAICount++;
			// Grows by one every 25 seconds and wraps after 14, e.g. 14 becomes 15 and then 6.
			if(maxAICount > 14) {
				maxAICount = 6;
			}
		}
	}
	
	private bool isPositionSuitable(int laneIndex, float positionZ, AIController ai) {
		float _thisCarFrontZ;
		float _thisCarBackZ;
		_thisCarFrontZ = positionZ + ai.halfLength;
		_thisCarBackZ = positionZ - ai.halfLength;
		float _tempAICarZ;
		float _tempAICarFrontZ;
		float _tempAICarBackZ;
		for(int i=0;i<activeAI.Count; i++) {
			if(activeAI[i].currentLaneIndex == laneIndex) {
				_tempAICarZ = activeAI[i].transform.position.z;
				_tempAICarFrontZ = _tempAICarZ + activeAI[i].halfLength;
				_tempAICarBackZ = _tempAICarZ - activeAI[i].halfLength;
				// Rejects the slot when the new car, widened by 15 units at each end, overlaps any
				// active car in the lane. Example: a car at 300 with halfLength 2 spans 298–302.
				// An existing car at 320 spans 318–322, and 302 ≥ 303 fails, so the slot is
				// accepted.
				if(_thisCarBackZ <= _tempAICarFrontZ + 15f && _thisCarFrontZ >= _tempAICarBackZ - 15f) {
					return false;
				}
			}
		}
		return true;
	}
	
	public virtual void makeReusable(AIController ai) {
		// Parks the car at Z -200 before moving it back to the usable pool.
		ai.transform.position = new Vector3(0f, 0f, -200f);
		ai.isActive = false;
		activeAI.Remove(ai);
		usableAI.Add(ai);
	}
	
	private void placeCar(AIController ai, int laneIndex, float speed, float distance) {
		usableAI.Remove(ai);
		activeAI.Add(ai);
		ai.currentLaneIndex = laneIndex;
		ai.transform.position = new Vector3(this.lanePositions[laneIndex], 0f, carController.transform.position.z + distance);
		// On two-lane roads, lanes 0 and 1 carry oncoming cars at a speed clamped to 25–33 that
		// never switch lanes. Elsewhere cars go with the player, and those allowed to switch do so
		// with a 1-in-7 chance (0–6).
		if(ApplicationController.laneType == LaneType.TWOLANES && laneIndex < 2) {
			ai.willSwitchLane = false;
			ai.setSameDirection(false);
			ai.speed = Mathf.Clamp(speed, 25f, 33f);
		}
		else {
			ai.speed = speed;
			ai.setSameDirection(true);
			if(ai.canSwitchLane && Random.Range(0, 7) == 0) {
				ai.willSwitchLane = true;
			}
			else {
				ai.willSwitchLane = false;
			}
		}
		resetAI(ai);
		ai.isActive = true;
	}
	
	private void resetAI(AIController ai) {
		ai.didSwitchLane = false;
		ai.isCrashed = false;
		ai.yRotation = 0f;
		ai.currentBlinkDuration = 0f;
		ai.totalBlinkDuration = 0f;
		ai.canGiveScore = true;
		// Re-enables every renderer and turns the stop lights and signals off, so a reused car
		// starts with a clean state.
		for(int i=0, j=ai.renderers.Length; i<j; i++) {
			ai.renderers[i].enabled = true;
		}
		ai.switchStops(false);
		ai.switchSignals(false);
	}
	
	public void resetTraffic() {
		// Runs backwards because makeReusable removes each car from activeAI during the loop.
		for(int i=activeAI.Count-1;i>=0;i--) {
			makeReusable(activeAI[i]);
		}
		nextAISpawnTime = 0f;
		if(ApplicationController.gameType != GameType.FREE_RIDE)
			maxAICount = 5;
		if(ApplicationController.gameType == GameType.FREE_RIDE) {
			// In free ride, speeds follow the player's upgraded top speed scaled by freeModeSpeed.
			// Example: top speed 200 and freeModeSpeed 1 give 150 to 190. Otherwise, 200 gives 50
			// to 90.
			minSpeed = this.carController.cachedCarData.upgradedMaxSpeed * (GameController.instance.freeModeSpeed * 0.4f + 0.6f) - 50f;
			maxSpeed = this.carController.cachedCarData.upgradedMaxSpeed * (GameController.instance.freeModeSpeed * 0.4f + 0.6f) - 10f;
		}
		else {
			minSpeed = 10f + this.carController.cachedCarData.upgradedMaxSpeed / 5f;
			maxSpeed = 50f + this.carController.cachedCarData.upgradedMaxSpeed / 5f;
		}
	}
	
	private void Start() {
		// carController must be set before resetTraffic, which reads its cached car data.
		carController = GameController.carController;
		if(ApplicationController.gameType != GameType.FREE_RIDE)
			StartCoroutine(increaseMaxAICount());
		for(int i=0;i<transform.childCount;i++) {
			AIController aIController = transform.GetChild(i).GetComponent<AIController>();
			usableAI.Add(aIController);
			aIController.trafficController = this;
			aIController.Setup();
		}
		resetTraffic();
	}
	
	private void Update() {
		if(GameController.gameStatus == GameStatus.INGAME && activeAI.Count < maxAICount && Time.time > nextAISpawnTime) {
			// Lane index is 0–3, so lanePositions needs at least four entries.
			int laneIndex = Random.Range(0, 4);
			int randomIndex = Random.Range(0, usableAI.Count);
			float distance = Random.Range(minSpawnDistance, maxSpawnDistance);
			// An unsuitable slot leaves nextAISpawnTime unchanged, so another random slot is tried
			// on the next frame.
			if(isPositionSuitable(laneIndex, carController.transform.position.z + distance, usableAI[randomIndex])) {
				nextAISpawnTime = Time.time + AISpawnInterval;
				placeCar(usableAI[randomIndex], laneIndex, Random.Range(minSpeed, maxSpeed), distance);
			}
			
		}
	}
	
	public static TrafficController instance {
		get {
			if(_instance == null) _instance = FindObjectOfType<TrafficController>();
			return _instance;
		}
	}
}

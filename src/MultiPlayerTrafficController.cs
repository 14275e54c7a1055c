/*
 * Lays out AI traffic for a multiplayer race from the game data's Seed, then moves the cars each
 * frame from shared game time instead of from physics. Start packs every car into four lanes, each
 * one going into whichever lane is currently shortest, so the cars fill a repeating block whose
 * length is the longest lane. Update places each car at game time times globalSpeed plus a sine
 * wobble inside its own slot, and shifts it by whole blocks so it sits just ahead of the player.
 * Each block shift also rotates the lane, and when a car's block changes it becomes reusable or
 * able to score again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerTrafficController : TrafficController
{
	public List<AIController> aiControllers;

	public GameObject aiPrefab;

	private float totalLength;

	private float[] laneLengths;

	private float globalSpeed = 30f;

	/// <summary>
	/// Scans the four lanes for the greatest filled length; on a tie the lower index wins because
	/// the comparison is strict.
	/// </summary>
	private int longestLengthLane ()
	{
		int result = 0;

		float longestLength = 0f;

		for (int i = 0; i < 4; i++) {
			if (longestLength < this.laneLengths [i]) {
				longestLength = this.laneLengths [i];
				result = i;
			}
		}

		return result;
	}

	/// <summary>
	/// Puts a car back to its uncrashed state: it is visible, collidable and upright, with no
	/// blinking, stops or signals. The crashed-offsets list is replaced with an empty one, so no
	/// block blocks its movement any more.
	/// </summary>
	public override void makeReusable (AIController ai)
	{
		ai.isCrashed = false;
		ai.multiplayerCrashedOffsets = new List<int> ();

		ai.isColliderEnabled = true;

		ai.yRotation = 0f;
		ai.currentBlinkDuration = 0f;
		ai.totalBlinkDuration = 0f;

		ai.canGiveScore = true;

		ai.aiTransform.eulerAngles = new Vector3 (0f, 0f, 0f);

		for (int i = 0; i < ai.renderers.Length; i++) {
			ai.renderers [i].enabled = true;
		}

		ai.switchStops (false);
		ai.switchSignals (false);
	}

	/// <summary>
	/// Gives the car a slot at the end of the shortest lane, with a random length between
	/// 2*halfLength+70 and that plus 150. For example, halfLength 2 gives a length of 74 to 224.
	/// The car centre may move within the slot, inset by halfLength at both ends.
	/// </summary>
	private void positionAICar(AIController ai, int index)
	{
		int lane = this.shortestLengthLane ();

		float minAICarLength = ai.halfLength * 2 + 70;

		float maxAICarLength = minAICarLength + 150;

		float laneIncrement = UnityEngine.Random.Range(minAICarLength, maxAICarLength);

		// These fields are assigned before Setup runs.
		ai.currentLaneIndex = lane;

		ai.trafficController = this;

		ai.multiplayerIndex = index;

		ai.Setup();

		ai.isActive = true;

		ai.multiplayerSinOffset = UnityEngine.Random.Range(0f, 40f);

		ai.multiplayerPositionMin = this.laneLengths [lane] + ai.halfLength;

		ai.multiplayerPositionMax = this.laneLengths [lane] + laneIncrement - ai.halfLength;

		this.laneLengths [lane] += laneIncrement;
	}

	/// <summary>
	/// A lane only counts as shorter if it is below 1000000. If every lane reached that value, lane
	/// 0 would be returned.
	/// </summary>
	private int shortestLengthLane ()
	{
		int result = 0;

		float shortestLength = 1000000f;

		for (int i = 0; i < 4; i++) {
			if (shortestLength > this.laneLengths [i]) {
				shortestLength = this.laneLengths [i];
				result = i;
			}
		}

		return result;
	}

	/// <summary>
	/// Maps the sine of (time + offset) * 0.1 from -1..1 into 0..1, then into
	/// [multiplayerPositionMin, multiplayerPositionMax]. One full swing takes about 62.8 time
	/// units.
	/// </summary>
	private float sinPosition(AIController ai)
	{
		float value = (Mathf.Sin((GameController.multiplayerGameTime + ai.multiplayerSinOffset) * 0.1f) + 1f) / 2f;
		value =  value * (ai.multiplayerPositionMax - ai.multiplayerPositionMin) + ai.multiplayerPositionMin;

		return value;
	}

    void Start()
    {
        // Every Random call in positionAICar uses this seed, so the layout depends on the seed,
        // the list order and the car lengths. The caller's own seed is put back afterwards.
        int originalSeed = UnityEngine.Random.seed;

        UnityEngine.Random.seed = MultiplayerConnection.GameData.Seed;

        this.laneLengths = new float[4];

        for (int i = 0; i < this.aiControllers.Count; i++) {
            AIController ai = this.aiControllers [i];
            this.positionAICar (ai, i);
        }

        // The block length that cars wrap by. It must be set here before Update divides by it.
        this.totalLength = this.laneLengths [longestLengthLane ()];

        UnityEngine.Random.seed = originalSeed;
    }
    void Update()
    {
		float totalTravelDistance = GameController.multiplayerGameTime * this.globalSpeed;
		float currentCarPositionZ = GameController.carController.getPosition().z - 15f;

		int oldOffset = 0;

		foreach (AIController ai in this.aiControllers) 
		{
			float lastPositionZ = ai.aiTransform.position.z;
			float travelDistance = totalTravelDistance + this.sinPosition(ai);

			oldOffset = ai.multiplayerOffset;

			// Picks the smallest whole number of blocks that puts the car at or beyond 15 units
			// behind the player. For example, with a player value of 1000, a travel distance of
			// 300 and a block of 500: ceil(700/500) = 2, so positionZ = 1300.
			ai.multiplayerOffset = (int)Mathf.Ceil((currentCarPositionZ - travelDistance) / this.totalLength);

			float positionZ = travelDistance + ai.multiplayerOffset * this.totalLength;

			float positionX;
			// Double modulo keeps the result in 0..3 even when the sum is negative. For example,
			// offset -1 in lane 0 gives (-1 % 4 + 4) % 4 = 3, which is the rightmost X.
			switch (((ai.multiplayerOffset + ai.currentLaneIndex) % 4 + 4) % 4)
            {
				case 0:
					positionX = -5.03f;
                    break;
				case 1:
					positionX = -1.7f;
                    break;
                case 2:
                    positionX = 1.7f;
                    break;
                default:
					positionX = 5.03f;
                    break;
			}

            // A car stays frozen while its current block is listed as crashed. It moves again once
            // the wrap reaches an unlisted block.
            if (!ai.multiplayerCrashedOffsets.Contains(ai.multiplayerOffset))
            {

                // Entering a new block either clears a crash through makeReusable or lets the car
                // award score again.
                if (ai.multiplayerOffset != oldOffset)
                {
                    if (ai.isCrashed)
                    {
                        makeReusable(ai);
                    }
	                else
                    {
	                    ai.canGiveScore = true;
	                }
                }

                ai.aiTransform.position = new Vector3(positionX, 0f, positionZ);
                // The speed comes from how far the car was moved this frame rather than from any
                // physics.
                ai.speed = (positionZ - lastPositionZ) / Time.deltaTime / 0.52f;
            }
        }
    }
}

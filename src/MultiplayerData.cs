/*
 * Holds the opponent's recorded replay as two byte arrays, each read forward by its own cursor.
 * Positions are stored as 20-byte records of five floats, and ingame data as fixed chunks of
 * IngameData.LENGTH bytes. ResetIndexes rewinds both cursors so that the same recording can be
 * replayed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MultiplayerData
{
	public byte[] OpponentPositions;
	public byte[] IngameData;

	int OpponentPositionsIndex = 0;
	int IngameDataIndex = 0;

	public MultiplayerData(byte[] opponentPositions, byte[] ingameData)
	{
		OpponentPositions = opponentPositions;
		IngameData = ingameData;

		OpponentPositionsIndex = 0;
		IngameDataIndex = 0;
	}

	/// <summary>
	/// Copies the next LENGTH bytes and moves the cursor on. If fewer than LENGTH bytes remain,
	/// Array.Copy throws.
	/// </summary>
	public IngameData GetNextIngameData()
	{
		byte[] data = new byte[global::IngameData.LENGTH];
		Array.Copy (IngameData, IngameDataIndex, data, 0, global::IngameData.LENGTH);

		IngameDataIndex += global::IngameData.LENGTH;

		return global::IngameData.Deserialize(data);
	}

	public bool HasIngameDataLeft
	{
		get
		{
			return IngameData != null && IngameDataIndex < IngameData.Length;
		}
	}

	public bool HasPositionDataLeft
	{
		get
		{
			return OpponentPositionsIndex < OpponentPositions.Length;
		}
	}

	/// <summary>
	/// Reads five floats at byte offsets 0, 4, 8, 12 and 16, in the machine's byte order, then
	/// moves the cursor on by 20.
	/// </summary>
	public CarPositionData GetNextOppponentPosition()
	{
		CarPositionData carPositionData = new CarPositionData();

		carPositionData.Time = BitConverter.ToSingle(OpponentPositions, OpponentPositionsIndex);
		carPositionData.PosX = BitConverter.ToSingle(OpponentPositions, OpponentPositionsIndex + 4);
		carPositionData.PosZ = BitConverter.ToSingle(OpponentPositions, OpponentPositionsIndex + 8);
		carPositionData.RotationX = BitConverter.ToSingle(OpponentPositions, OpponentPositionsIndex + 12);
		carPositionData.Score = BitConverter.ToSingle(OpponentPositions, OpponentPositionsIndex + 16);

		Debug.LogError("Time: " + carPositionData.Time);
		Debug.LogError("PosX: " + carPositionData.PosX);
		Debug.LogError("PosZ: " + carPositionData.PosZ);
		Debug.LogError("Score: " + carPositionData.Score);

		OpponentPositionsIndex += 20;

		return carPositionData;
	}

	public void ResetIndexes()
	{
		OpponentPositionsIndex = 0;
		IngameDataIndex = 0;
	}
}

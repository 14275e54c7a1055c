/*
 * Keeps one persistent object for the multiplayer server exchange and holds the current match in
 * static fields that other code reads. FindRandomOpponent posts the user, room and serialized car
 * data, then deserializes the reply into GameData. It then raises GameReady, or GameNotFound on
 * any error, a null result or an exception. RematchOpponent reuses the existing GameData after a
 * server round trip, and SaveGame uploads the result and recordings. isConnected follows the
 * GarnodorManager connectivity event only while this component is enabled.
 */
using System.Collections;
using CyraRex;
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class MultiplayerConnection : MonoBehaviour
{
	public static bool isInGame = false;

	public static MultiplayerConnection Instance;

	public static MultiPlayerCarData CarData;

	public static GameData GameData;

	/// <summary>
	/// Returns null before any match has been found.
	/// </summary>
	public static MultiPlayerCarData OpponentCarData
	{
		get
		{
			return GameData == null ? null : GameData.Opponent.CarData;
		}
	}

	public static MultiPlayerGameType SelectedRoomType;

	public static Coroutine FindGameCoroutine;

	public static Texture2D SelfCarPicture;
	public static Texture2D OpponentCarPicture;
	public static Texture2D SelfCarTopPicture;
	public static Texture2D OpponentCarTopPicture;

	public static bool IsRematchRequested = false;

	public delegate void GameNotFoundHandler();
	public static event GameNotFoundHandler GameNotFound;

	public delegate void GameReadyHandler(GameData gameData);
	public static event GameReadyHandler GameReady;

	public static bool isConnected = true;

	public delegate void MultiPlayerSettingsReceivedHandler();
	public static event MultiPlayerSettingsReceivedHandler MultiPlayerSettingsReceived;

	public delegate void RematchResultDelegate(bool isSuccess, GameData gameData);

	/// <summary>
	/// The first instance survives scene loads and any later copy destroys itself, so Instance
	/// always refers to the kept object.
	/// </summary>
	void Awake()
	{
		if (Instance != null)
		{
			DestroyObject(gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			Instance = this;
		}

	}

	public void FindRandomOpponent()
	{
		// The coroutine is stored so that CancelFindRandomOpponent can stop it.
		FindGameCoroutine = StartCoroutine(FindRandomOpponentEnumerator());
	}

	public void CancelFindRandomOpponent()
	{
		if (FindGameCoroutine != null)
		{
			StopCoroutine(FindGameCoroutine);
			FindGameCoroutine = null;
		}
	}

	/// <summary>
	/// Only one rematch runs at a time: a call made while IsRematchRequested is set reports failure
	/// straight away. After a random wait of 2 to 5 seconds and a request, a network error clears
	/// the flag and reports failure.
	/// </summary>
	public IEnumerator RematchOpponent(RematchResultDelegate rematchResult)
	{
		if (IsRematchRequested)
		{
			if (rematchResult != null)
				rematchResult(false, null);
		}
		else
		{
			IsRematchRequested = true;

			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));

			WWWForm form = new WWWForm();
			WWW www = new WWW("http://www.baidu.com", form);
			yield return www;

			if (www.error != null)
			{
				IsRematchRequested = false;
				if (rematchResult != null)
					rematchResult(false, null);
			}
			else
			{
				try
				{
					GameData gameData = GameData;

					if (gameData != null)
					{
						IsRematchRequested = false;

						// The opponent's picture is cached and put back so the reused match keeps
						// the texture that was already loaded.
						Texture2D opponentPictureCache = GameData.Opponent.PictureTexture;

						GameData = gameData;

						if (opponentPictureCache != null)
							GameData.Opponent.PictureTexture = opponentPictureCache;

						// Resets the finished flag and rewinds the replay cursors so that the
						// rematch reads the recorded data from the start.
						GameData.SelfFinished = false;
						GameData.MultiplayerData.ResetIndexes();

						if (rematchResult != null)
							rematchResult(true, GameData);
					}
					else
					{
						if (rematchResult != null)
							rematchResult(false, null);
					}
				}
				catch
				{
					if (rematchResult != null)
						rematchResult(false, null);
				}
			}
		}
	}

	void connectivityChanged(bool nowConnected)
	{
		isConnected = nowConnected;
	}

	void OnEnable()
	{
		GarnodorManager.connectivityChangedEvent += connectivityChanged;
	}

	void OnDisable()
	{
		GarnodorManager.connectivityChangedEvent -= connectivityChanged;
	}

	public IEnumerator FindRandomOpponentEnumerator()
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", DataController.instance.user_id);
		form.AddField("room_id", MultiplayerConnection.SelectedRoomType.RoomID);
		form.AddField("car_data", JsonConvert.SerializeObject(MultiplayerConnection.CarData));
		WWW www = new WWW("http://racingfever.example/cmd/findgame2", form);
		yield return www;

		if (www.error == null)
		{
			try
			{
				// A literal "null" reply becomes a null gameData and is treated as no game found.
				// Malformed JSON throws and ends in the catch below.
				GameData gameData = JsonConvert.DeserializeObject<GameData>(www.text);

				if (gameData != null)
				{
					isConnected = true;
					Tools.enableConnectionMonitor ();

					IsRematchRequested = false;
					GameData = gameData;
					// Rewinds the replay cursors before GameReady handlers start reading from
					// them.
					GameData.MultiplayerData.ResetIndexes();

					Debug.Log("gameid: " + gameData.GameID);

					if (GameReady != null)
						GameReady(gameData);
				}
				else
				{
					if (GameNotFound != null)
						GameNotFound();
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);

				if (GameNotFound != null)
					GameNotFound();
			}
		}
		else
		{
			if (GameNotFound != null)
				GameNotFound();
		}
	}

	public void SaveGame(byte[] carPositions, byte[] ingameData, bool didWin, bool didFinish)
	{
		StartCoroutine(SaveGameEnumerator(carPositions, ingameData, didWin, didFinish));
	}

	/// <summary>
	/// Sends the result as form fields, with the byte recordings base64-encoded. Either recording
	/// is simply left out when it is null. The reply is awaited but never inspected.
	/// </summary>
	public IEnumerator SaveGameEnumerator(byte[] carPositions, byte[] ingameData, bool didWin, bool didFinish)
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", DataController.instance.user_id);
		form.AddField("version", 69);
		form.AddField("game_id", MultiplayerConnection.GameData.GameID);
		form.AddField("room_id", MultiplayerConnection.GameData.RoomID);
		form.AddField("seed", MultiplayerConnection.GameData.Seed);
		form.AddField("is_P1", MultiplayerConnection.GameData.IsPlayer1 ? "1" : "0");
		form.AddField("did_win", didWin ? "1" : "0");
		form.AddField("did_finish", didFinish ? "1" : "0");
		form.AddField("car_data", JsonConvert.SerializeObject(MultiplayerConnection.CarData));
		if (carPositions != null)
		{
			form.AddField("car_positions", Convert.ToBase64String(carPositions));
		}
		if (ingameData != null)
		{
			form.AddField("ingame_data", Convert.ToBase64String(ingameData));
		}
		WWW www = new WWW("http://racingfever.example/cmd/savegame2", form);
		yield return www;
	}
}

/*
 * Serializable settings holding a user id, a country string and a list of multiplayer game types
 * that starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ServerSettings {
	public int UserID;
	public string Country;
	public List<MultiPlayerGameType> GameTypes = new List<MultiPlayerGameType>();
}

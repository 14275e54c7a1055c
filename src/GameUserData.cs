/*
 * Serializable profile of one player: identity, country, win count, picture and car data.
 */
using System;
using UnityEngine;

[Serializable]
public class GameUserData {
    public int UserID;
    public string Name;
    public string Country;
    public int Wins;
    public string PictureURL;
    public Texture2D PictureTexture;
    public MultiPlayerCarData CarData;
}

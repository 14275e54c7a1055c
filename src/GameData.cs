/*
 * Serializable state of one game: ids, side, opponent, multiplayer data, seed, finish flag.
 */
using System;

[Serializable]
public class GameData {
    public int GameID;
    public int RoomID;
    public Boolean IsPlayer1;
    public GameUserData Opponent;
    public MultiplayerData MultiplayerData;
    public int Seed;
    public Boolean SelfFinished;
}

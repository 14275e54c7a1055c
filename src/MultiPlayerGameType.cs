/*
 * Plain data holder for one multiplayer room type, with no behaviour.
 */
using UnityEngine;

public class MultiPlayerGameType
{
    public int RoomID;
    public string Name;
    public string Level;
    public int TargetPoint;
    public int TargetDistance;
    public int Bet;
    public Color32 Color;
    public int Online;
}

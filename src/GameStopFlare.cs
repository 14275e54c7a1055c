/*
 * Holds one flare slot: its anchor, the spawned flare transform and its renderer.
 */
using UnityEngine;
using System;

[Serializable]
public class GameStopFlare {
    public Transform container;
    public Transform flare;
    public MeshRenderer renderer;
}

/*
 * Road piece data read by LevelController; Awake overwrites tileLength with the ground mesh's z
 * extent.
 */
using UnityEngine;

public class LevelTile : MonoBehaviour {

    public float tileLength;
    public MeshFilter tileGround;
    public int tileType;
    public int[] nextTileTypes;
    public int minRepeat;
    public int maxRepeat;
    public float lightProbeZOffset;

    void Awake()
    {
        tileLength = tileGround.sharedMesh.bounds.size.z;
    }
}

/*
 * Streams an endless road of tiles ahead of the car, drawing from a pool of pre-made clones and
 * returning tiles to that pool once they fall behind the camera. Start applies lighting and fog,
 * fills usableTiles with every child tile plus extra clones, and parks them out of view. Each
 * Update, while in game or starting, prepareNewTile asks getNextTile for a tile, moves it from
 * usableTiles to activeTiles and places it after the previous one, and front tiles that pass the
 * camera go back to the pool. The repeat counters and currentZEnd carry the layout from one call
 * to the next.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LightProbeGroup))]
public class LevelController : MonoBehaviour {

    public Texture2D lightmapTexture;
    public Texture2D skyboxTexture;
    public Cubemap reflectionTexture;
    public Color fogColor;
    public LightProbes lightprobes;
    public HSVSettings hsvSettings;
    public Transform lightZoneTransform;
    public Transform darkZoneTransform;

    /// <summary>
    /// Tiles currently laid out, ordered along z; index 0 is the oldest and the last entry is the
    /// one new tiles are placed after.
    /// </summary>
    public List<LevelTile> activeTiles;
    /// <summary>
    /// Pool of idle tiles; tiles move between this list and activeTiles, and clones are added here
    /// when no idle tile of a needed type exists.
    /// </summary>
    public List<LevelTile> usableTiles;

    private Transform _carTransform;

    private static LevelController _instance;

    /// <summary>
    /// Z position of the last tile placed, not its far end; the next tile goes at this value plus
    /// that tile's length.
    /// </summary>
    float currentZEnd = -20f;

    /// <summary>
    /// currentRepeatCount counts placements of the current type; totalRepeatCount is the target
    /// drawn when that type was chosen.
    /// </summary>
    int currentRepeatCount;
    int totalRepeatCount;

    /// <summary>
    /// Converts to HSB and scales brightness and saturation by the settings factors, leaving hue
    /// alone; a bFactor of 0.5 halves the brightness.
    /// </summary>
    public Color adjustedColor(Color originalColor)
    {
        HSBColor hsbColor = HSBColor.FromColor(originalColor);
        hsbColor.b *= hsvSettings.bFactor;
        hsbColor.s *= hsvSettings.sFactor;

        return hsbColor.ToColor();

    }

    /// <summary>
    /// Precondition: activeTiles is not empty, since index -1 would throw.
    /// </summary>
    LevelTile getLastTile()
    {
        return activeTiles[activeTiles.Count - 1];
    }

    /// <summary>
    /// Keeps the same type until the drawn repeat count is used up, then moves to one of the last
    /// tile's allowed successor types. With minRepeat 1 and maxRepeat 3 drawing 3, the counter is
    /// reset to 0 here and raised to 1 by prepareNewTile. The next two calls see 1 and 2, which are
    /// below 3, so they repeat. The fourth call sees 3 and picks a new type, so the tile appears
    /// three times.
    /// </summary>
    LevelTile getNextTile()
    {
        if(activeTiles.Count == 0)
        {
            // With nothing laid out yet, the first pooled tile starts the road and the repeat
            // counters are left unchanged.
            return usableTiles[0];
        }
        LevelTile lastTile = getLastTile();
        if (currentRepeatCount < totalRepeatCount)
        {
            return getUsableTileWithType(lastTile.tileType);
        }
        else
        {
            LevelTile nextTile = getNextTilewithTypes(lastTile.nextTileTypes);
            if (nextTile == null)
            {
                nextTile = getUsableTileWithType(lastTile.tileType);
            }
            // The int overload of Random.Range excludes its upper bound, so adding one makes
            // maxRepeat reachable.
            totalRepeatCount = Random.Range(nextTile.minRepeat, nextTile.maxRepeat + 1);
            currentRepeatCount = 0;
            return nextTile;
        }
    }

    /// <summary>
    /// Shuffles tileTypes in place, which reorders the caller's array. It then returns the first
    /// idle tile matching the earliest type in that order; if none is idle, it clones the first
    /// active tile of any listed type.
    /// </summary>
    LevelTile getNextTilewithTypes(int[] tileTypes)
    {
        // suffle array
        for (int i = 0; i < tileTypes.Length; i++)
        {
            int temp = tileTypes[i];
            // Picks an index from i to the end, including i, which is a Fisher-Yates step.
            int randomIndex = Random.Range(i, tileTypes.Length);
            tileTypes[i] = tileTypes[randomIndex];
            tileTypes[randomIndex] = temp;
        }

        foreach(int type in tileTypes)
        {
            foreach (LevelTile tile in usableTiles)
            {
                if(tile.tileType == type)
                {
                    return tile;
                }
            }
        }

        // if cant find in usable tiles, it means we need to get it from active
        foreach(LevelTile tile in activeTiles)
        {
            foreach(int type in tileTypes)
            {
                if(tile.tileType == type)
                {
                    // The clone is parented under this controller and added to the pool, so
                    // prepareNewTile can remove it from usableTiles like any pooled tile.
                    GameObject go = Instantiate(tile.gameObject) as GameObject;
                    go.name = tile.name;
                    go.transform.SetParent(transform);
                    usableTiles.Add(go.GetComponent<LevelTile>());
                    return go.GetComponent<LevelTile>();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first idle tile of this type, clones a laid-out one into the pool when none is
    /// idle, or returns null when the type is in neither list.
    /// </summary>
    LevelTile getUsableTileWithType(int tileType)
    {
        foreach(LevelTile tile in usableTiles)
        {
            if(tile.tileType == tileType)
            {
                return tile;
            }
        }

        // if cant find in usable tiles, it means we need to get it from active
        foreach(LevelTile tile in activeTiles)
        {
            if(tile.tileType == tileType)
            {
                GameObject go = Instantiate(tile.gameObject) as GameObject;
                go.name = tile.name;
                go.transform.SetParent(transform);
                usableTiles.Add(go.GetComponent<LevelTile>());
                return go.GetComponent<LevelTile>();
            }
        }

        return null;
    }

    /// <summary>
    /// Order matters: the new z uses the length of the previous last tile, so it is computed before
    /// the new tile joins activeTiles. A previous tile at z 20 with length 40 puts this one at 60.
    /// </summary>
    void prepareNewTile()
    {
        LevelTile nextTile = getNextTile();
        currentRepeatCount++;
        usableTiles.Remove(nextTile);
        float newZ;
        if(activeTiles.Count > 0)
        {
            newZ = activeTiles[activeTiles.Count - 1].tileLength + currentZEnd;
        }
        else
        {
            // The very first tile starts at z -20.
            newZ = -20f;
        }
        currentZEnd = newZ;
        activeTiles.Add(nextTile);
        nextTile.transform.position = new Vector3(0, 0, newZ);
    }

    /// <summary>
    /// Finds the controller in the scene on first access and caches it; returns null while none
    /// exists.
    /// </summary>
    public static LevelController instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<LevelController>();
            }
            return _instance;
        }
    }
	
    /// <summary>
    /// Returns every active tile to the pool and moves all pooled tiles to z -2000, out of view.
    /// The next prepareNewTile then sees an empty activeTiles and starts again from usableTiles[0].
    /// </summary>
    public void resetLevel()
    {
        foreach(LevelTile tile in activeTiles)
        {
            usableTiles.Add(tile);
        }
        activeTiles.Clear();

        foreach(LevelTile tile in usableTiles)
        {
            tile.transform.position = new Vector3(0, 0, -2000f);
        }

        currentZEnd = 0f;
    }

	// Use this for initialization
	void Start () {

        // Applies the level's fog, a single non-directional far lightmap, the light probes and the
        // global reflection cubemap before building the pool.
        RenderSettings.fogColor = fogColor;

        // Lightmap data
        LightmapData data = new LightmapData();
        data.lightmapFar = lightmapTexture;
        LightmapSettings.lightProbes = lightprobes;
        LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;

        // Apply lightmaps
        LightmapData[] lightmaps = new LightmapData[1];
        lightmaps[0] = data;
        LightmapSettings.lightmaps = lightmaps;

        // Reflection properties
        Shader.SetGlobalTexture("_ReflectionTex", reflectionTexture);

        // The car's transform is cached once here, and Update reads this reference afterwards.
        _carTransform = GameController.carController.transform;

        List<LevelTile> newTileList = new List<LevelTile>();

        //we have to make a copy of this game object and add it to our
        // object pool, since we enable/disable instead of creating and 
        // destroying new objects.
        foreach(LevelTile tile in GetComponentsInChildren<LevelTile>())
        {
            usableTiles.Add(tile);
        }

        // Each tile gets max(maxRepeat, 2) clones: 4 for maxRepeat 4 and 2 for maxRepeat 1. Clones
        // are gathered in a separate list because adding to usableTiles while iterating it would
        // throw.
        foreach(LevelTile tile in usableTiles)
        {
            for(int i = 0; i < Mathf.Max(tile.maxRepeat,2); i++)
            {
                GameObject go = Instantiate(tile.gameObject) as GameObject;
                go.name = tile.name;
                go.transform.SetParent(transform);
                newTileList.Add(go.GetComponent<LevelTile>());
            }
        }

        foreach(LevelTile clone in newTileList)
        {
            usableTiles.Add(clone);
        }
        // Leaves the whole pool parked off-screen with no active tiles.
        resetLevel();
	}

	    // Update is called once per frame
	void Update () {

        if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING)
        {
            if (GameController.carController != null)
            {
                // Since currentZEnd is the start of the last tile, tiles keep being added until
                // one starts at least 250 units ahead of the car.
                while(currentZEnd < (_carTransform.position.z + 250f)) 
                {
                    prepareNewTile();             
                }

                // Recycles front tiles whose far end is behind the camera's near limit, keeping at
                // least one so getLastTile has a tile to read.
                while(activeTiles.Count > 1 && activeTiles[0].transform.position.z + activeTiles[0].tileLength < CameraController.instance.cameraNearLimit)
                {
                    usableTiles.Add(activeTiles[0]);
                    activeTiles.RemoveAt(0);
                }
            }
        }
	}
}

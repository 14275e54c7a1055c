/*
 * Keeps a list of GameData on a MonoBehaviour that is reached through the static Instance. It also
 * converts multiplayer data between a name-keyed dictionary and a list of Name/Data pairs, a form
 * Unity can serialize. Instance refers to whichever GameDataHolder last ran Awake, and it is null
 * before any has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarDataWithModelAndRoom
{
    public string Name;

    public MultiplayerData Data;

    /// <summary>
    /// Copies each key/value pair into a new entry in the dictionary's enumeration order; an empty
    /// dictionary yields an empty list.
    /// </summary>
    public static List<CarDataWithModelAndRoom> GetCarDataListByDict(Dictionary<string, MultiplayerData> dict)
    {
        List<CarDataWithModelAndRoom> result = new List<CarDataWithModelAndRoom>();

        Dictionary<string, MultiplayerData>.Enumerator enumerator = dict.GetEnumerator();

        while (enumerator.MoveNext())
        {
            CarDataWithModelAndRoom item = new CarDataWithModelAndRoom();

            item.Name = enumerator.Current.Key;

            item.Data = enumerator.Current.Value;

            result.Add(item);
        }

        return result;
    }

    public static Dictionary<string, MultiplayerData> GetCarDataDictByList(List<CarDataWithModelAndRoom> list)
    {
        Dictionary<string, MultiplayerData> result = new Dictionary<string, MultiplayerData>();

        List<CarDataWithModelAndRoom>.Enumerator enumerator = list.GetEnumerator();

        while (enumerator.MoveNext())
        {
            CarDataWithModelAndRoom dataWithModel = enumerator.Current;

            // When names repeat, the first entry wins and later ones are dropped, so the list
            // [A:x, A:y] maps A to x.
            if (!result.ContainsKey(dataWithModel.Name))
            {
                result.Add(dataWithModel.Name, dataWithModel.Data);
            }
        }

        return result;
    }
}

public class GameDataHolder : MonoBehaviour
{
    public List<GameData> Data = new List<GameData>();

    static GameDataHolder _instance;

    public static GameDataHolder Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        // Data must hold at least one element, because indexing an empty list throws here.
        if (Data[0].MultiplayerData != null)
        {
            Debug.Log("MultiplayerData Not Null");
        }
        else
        {
            Debug.Log("MultiplayerData Null");
        }
    }
}

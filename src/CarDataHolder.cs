/*
 * Holds the list of car entries set in the inspector, a fixed list of player car names, and a
 * dictionary that Awake builds from the car list by calling
 * CarDataWithModelAndRoom.GetCarDataDictByList. The component exposes itself through the static
 * Instance property.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarDataHolder : MonoBehaviour
{
	public List<CarDataWithModelAndRoom> CarDataList = new List<CarDataWithModelAndRoom>();
	private List<string> PlayerCarName = new List<string>()
	{
		"golf_r4","audi_a1",
		"mini_cooper","gmc",
		"bmw_e3","bmw_z4","mercedes_c63","bmw_m3_coupe",
		"range_rover","mustang_gt","audi_r8",
		"actros","viper_gts"
	};
	private Dictionary<string, MultiplayerData> PlayerCarData = new Dictionary<string, MultiplayerData>();
	
	private static CarDataHolder _instance;
	
	public List<string> CarNameList
	{
		get{ return PlayerCarName; }
	}
	
	public Dictionary<string, MultiplayerData> CarDataDict
	{
		get{ return PlayerCarData; }
	}
	
	public static CarDataHolder Instance
	{
		get{ return _instance; }
	}
	
	void Awake()
	{
		// Instance stays null until Awake runs, and the last component to wake replaces it.
		_instance = this;
		
		// Until this runs, CarDataDict returns the empty dictionary from the field initializer.
		PlayerCarData = CarDataWithModelAndRoom.GetCarDataDictByList(CarDataList);
	}
}

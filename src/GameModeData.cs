using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameModeData {
	public GameObject go;
	public Image selectedBG;	
	public Text highScoreLabel;

	public string id;

	public GameType gameType;
	public LaneType laneType;
}

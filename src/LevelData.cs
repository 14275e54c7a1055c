/*
 * Holds one selectable level: its id, price, menu container and whether it is streamed.
 * LevelMenuController fills its hidden UI references at runtime and reads its unlock, release and
 * download flags.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelData
{
    public string id;
    public int price;
    public GameObject containerGO;
    public bool streamed;

    /// <summary>
    /// Set while a streamed level's bundle downloads; reset to null after a failed download so
    /// another click retries.
    /// </summary>
    [HideInInspector]
    public WWW downloader;

    // references
    [HideInInspector]
    public GameObject lockIcon;
    [HideInInspector]
    public GameObject lockInfo;
    [HideInInspector]
    public GameObject developmentInfo;
    [HideInInspector]
    public GameObject downloadIcon;
    [HideInInspector]
    public Image downloadProgress;
    [HideInInspector]
    public Text downloadLabel;
    [HideInInspector]
    public RawImage image;
    [HideInInspector]
    public Text priceText;
	public Image selectedBG;

    // status
    public bool isUnlocked;
    public bool isReleased;
    public bool isDownloaded;
}

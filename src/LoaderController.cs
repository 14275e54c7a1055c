using UnityEngine;
using System.Collections;
using System;
using I2.Loc;

public class LoaderController : MonoBehaviour {

    #region Public Attribute

    public  GameObject                  UserDataPrefab;
    
    #endregion

    /// <summary>
    /// In some cases we need to load some preliminary objects 
    /// (e.g Some views, managers, scene, etc before loading main menu) 
    /// and don t destroy them.
    /// </summary>
    private IEnumerator Start()
    {
        // The first frame passes and one second elapses before the user data is created and the
        // menu loads.
        yield return new WaitForSeconds(1);
        LoadUserData();
        Adunion4Unity.Instance.showInterstitial("1");
        MultiplayerConnection.isInGame = false;
        Application.LoadLevel("mainmenu");
    }

    #region Load Data Methods

    private void LoadUserData()
    {
        if (UserDataPrefab != null)
        {
            GameObject _UserDataObj = Instantiate(UserDataPrefab) as GameObject;
            // Kept across the load of the main menu scene, which would otherwise destroy it.
            DontDestroyOnLoad(_UserDataObj);
        }
    }

    #endregion
}

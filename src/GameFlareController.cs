/*
 * Spawns one flare per configured slot and, while switched on, keeps each flare floating just in
 * front of its anchor toward the main camera. prepare must run first, because it fills each slot's
 * flare and renderer that toggle and Update use.
 */
using UnityEngine;

public class GameFlareController : MonoBehaviour {
    
    public GameStopFlare[] flares;
    public GameObject flarePrefab;

    private bool _isOn = false;
    
    public void prepare() {
        for(int i = 0; i < flares.Length; i++) {
            GameObject go = Instantiate(flarePrefab) as GameObject;
            flares[i].flare = go.transform;
            flares[i].renderer = go.GetComponent<MeshRenderer>();
            go.transform.parent = flares[i].container;
            flares[i].renderer.enabled = false;
        }
    }
    
    public void toggle(bool isOn) {
        // Renderers are touched only when the state actually changes.
        if(_isOn != isOn) {
            _isOn = isOn;
            foreach(GameStopFlare flare in flares) {
                flare.renderer.enabled = isOn;
            }
        }
    }
    
    void Update() {
        if(_isOn) {
            foreach(GameStopFlare flare in flares) {
                Vector3 vCamPos = Camera.main.transform.position - flare.container.position;
                // The flare sits 0.45 units from its anchor toward the camera: an anchor at the
                // origin with the camera at (0,0,10) gives (0,0,0.45).
                flare.flare.position = flare.container.position + vCamPos.normalized * 0.45f;
                flare.flare.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, -Camera.main.transform.eulerAngles.z);
            }
        }            
    }
}

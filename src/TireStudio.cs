/*
 * Renders tire models one at a time to icons. Each name in cars selects the prefab at
 * "Tires/<name>/model", which is placed at "carPos". The right arrow advances cyclically through
 * the names. Space renders the main camera off-screen at double screen size and writes the PNG
 * into that tire's Resources folder as icon.png.
 */
using UnityEngine;

public class TireStudio : MonoBehaviour {
	public string[] cars;
	public int current;
	private GameObject carGO;
	private bool takeScreen;
	
	private void OnPostRender() {
		if(takeScreen) {
			takeScreen = false;
			takeScreenShot();
		}
	}
	
	private void show() {
		if(carGO != null) {
			Destroy(carGO);
		}
		carGO = Instantiate(Resources.Load("Tires/" + cars[current] + "/model") as GameObject) as GameObject;
		carGO.transform.parent = GameObject.Find("carPos").transform;
		carGO.transform.localPosition = Vector3.zero;
		carGO.transform.localEulerAngles = Vector3.zero;
	}
	
	private void Start() {
		show();
	}
	
	private void takeScreenShot() {
		RenderTexture renderTexture = new RenderTexture(Screen.width * 2, Screen.height * 2, 32, RenderTextureFormat.ARGB32);
		renderTexture.antiAliasing = 8;
		Camera.main.targetTexture = renderTexture;
		// The texture is made active before rendering, so the ReadPixels below reads this render.
		RenderTexture.active = renderTexture;
		Camera.main.Render();

		Texture2D texture2D = new Texture2D(Screen.width * 2, Screen.height * 2, TextureFormat.RGBA32, false);
		texture2D.ReadPixels(new Rect(0, 0, Screen.width * 2, Screen.height * 2), 0, 0, false);
		
		RenderTexture.active = null;
		Camera.main.targetTexture = null;
		Destroy(renderTexture);
		
		byte[] bytes = texture2D.EncodeToPNG();
		Destroy(texture2D);
		// The relative path resolves against the working directory, so the icon sits beside the
		// model only when run from the project root.
		System.IO.File.WriteAllBytes("Assets/Resources/Tires/" + cars[current] + "/icon.png", bytes);
	}
	
	private void Update() {
		if(Input.GetKeyUp(KeyCode.Space)) {
			takeScreenShot();
		}
		
		if(Input.GetKeyUp(KeyCode.RightArrow)) {
			current = (current + 1) % cars.Length;
			show();
		}
	}
}

/*
 * Shows one car prefab at a time for screenshots. Cars are loaded from Resources by the names in
 * cars and placed at the "carPos" object. Start shows the car at index current. The right arrow
 * moves to the next car and replaces the shown instance. Space renders the main camera off-screen
 * at double screen size and saves the image as a PNG named after the car.
 */
using UnityEngine;

public class Studio : MonoBehaviour {
	public string[] cars;
	public int current;
	private GameObject carGO;
	private bool takeScreen;
	
	private void LateUpdate() {
		if(Input.GetKeyUp(KeyCode.Space)) {
			takeScreenShot();
		}
		
		if(Input.GetKeyUp(KeyCode.RightArrow)) {
			// Wraps around the list, e.g. with three cars an index of 2 becomes 0.
			current = (current + 1) % cars.Length;
			show();
		}
	}
	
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
		carGO = Instantiate(Resources.Load("Cars/" + cars[current]) as GameObject) as GameObject;
		CarController carController = carGO.GetComponent<CarController>();	
		CarDecal carDecal = new CarDecal();
		carDecal.folder = "0";
		CarTire carTire = new CarTire();
		carTire.folder = cars[current];
		// Applies the first entry of the car's available colors, together with decal folder "0"
		// and tires from a folder named after the car.
		carController.setColor(carController.carData.availableColors[0]);
		carController.setDecal(carDecal);
		carController.setTires(carTire);
		carController.setPlate(carController.plate);
		// Both shadow objects are disabled, so they are not drawn into the capture.
		carController.shadowGameTransform.gameObject.SetActive(false);
		carController.shadowGarageTransform.gameObject.SetActive(false);
		carGO.transform.parent = GameObject.Find("carPos").transform;
		carGO.transform.localPosition = Vector3.zero;
		// Parenting first and then zeroing the local pose puts the car exactly at carPos's
		// position and rotation.
		carGO.transform.localEulerAngles = Vector3.zero;
	}
	
	private void Start() {
		show();
	}
	
	private void takeScreenShot() {
		// Twice the screen size on each axis, e.g. a 1920x1080 screen gives a 3840x2160 image.
		RenderTexture renderTexture = new RenderTexture(Screen.width * 2, Screen.height * 2, 32, RenderTextureFormat.ARGB32);
		renderTexture.antiAliasing = 8;
		Camera.main.targetTexture = renderTexture;		
		Camera.main.Render();
		
		// ReadPixels copies from the active render texture, so this assignment must come before
		// it.
		RenderTexture.active = renderTexture;
		Texture2D texture2D = new Texture2D(Screen.width * 2, Screen.height * 2, TextureFormat.RGBA32, false);
		texture2D.ReadPixels(new Rect(0, 0, Screen.width * 2, Screen.height * 2), 0, 0, false);
		texture2D.Apply();
		
		RenderTexture.active = null;
		Camera.main.targetTexture = null;
		Destroy(renderTexture);
		
		byte[] bytes = texture2D.EncodeToPNG();
		Destroy(texture2D);
		// Relative path, so the file lands in the process working directory.
		System.IO.File.WriteAllBytes(cars[current] + ".png", bytes);
	}
}

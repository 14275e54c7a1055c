/*
 * Renders a license plate once on demand. changeText sets the plate text, the country code and the
 * EU badge, then renders the plate camera by hand, and OnPostRender switches that camera off
 * again. The instance is looked up in the scene on first access and then cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlateRenderer : MonoBehaviour {

	public Camera plateCamera;
	public GameObject euGO;
	public TextMesh textMesh;
	public TextMesh countryTextMesh;
	public List<string> euMembers;

	private static PlateRenderer _instance;
	public static PlateRenderer instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PlateRenderer>();
			}
			return _instance;
		}
	}

	public void changeText(string text) {
		euGO.SetActive(isEUMember());
		textMesh.text = text;
		countryTextMesh.text = ApplicationController.instance.syncedData.countryCode;
		plateCamera.Render();
	}

	/// <summary>
	/// EU membership is a plain lookup of the synced country code in the euMembers list.
	/// </summary>
	public bool isEUMember() {
		return euMembers.Contains(ApplicationController.instance.syncedData.countryCode);
	}

	void OnPostRender() {
		plateCamera.enabled = false;
	}

}

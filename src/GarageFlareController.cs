using UnityEngine;

/// <summary>
/// Light flares of a car in the garage. Each flare turns to the camera and fades as the camera
/// leaves its light's beam: full when looking straight into the light, gone at flareAngle (the
/// volume at volumeAngle). Front lights shine white, rear lights (isRed) red.
/// </summary>
public class GarageFlareController : MonoBehaviour
{
	public Flare[] flares;

	void Update()
	{
		// No main camera while the mini game has turned the garage camera off.
		if (Camera.main == null)
		{
			return;
		}
		Transform cameraTransform = Camera.main.transform;
		foreach (Flare flare in flares)
		{
			Vector3 toCamera = (cameraTransform.position - flare.container.position).normalized;
			float facing = Vector3.Dot(flare.container.forward, toCamera);
			Color color = flare.isRed ? Color.red : Color.white;
			if (flare.hasFlare)
			{
				// Like the race flares, it sits 0.45 units toward the camera so the body never hides it.
				flare.flare.position = flare.container.position + toCamera * 0.45f;
				flare.flare.rotation = cameraTransform.rotation;
				flare.flare.localScale = Vector3.one * flare.flareScale;
				color.a = beamFade(facing, flare.flareAngle);
				flare.flareMaterial.color = color;
			}
			if (flare.hasVolume)
			{
				flare.flareVolume.localScale = Vector3.one * flare.VolumeScale;
				color.a = beamFade(facing, flare.volumeAngle);
				flare.flareVolumeMaterial.color = color;
			}
		}
	}

	/// <summary>
	/// 1 on the beam's axis down to 0 at the given angle (degrees) from it.
	/// </summary>
	static float beamFade(float facing, float angle)
	{
		float edge = Mathf.Cos(angle * Mathf.Deg2Rad);
		return Mathf.Clamp01((facing - edge) / (1f - edge));
	}
}

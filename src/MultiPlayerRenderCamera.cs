/*
 * Renders a car prefab off-screen into textures for the UI. Each call loads the model from
 * Resources under Cars/ and removes its flare component and shadows. It places the car at
 * carPosTransform, applies paint, decal and tires, renders through a chosen camera into a
 * temporary render texture and copies the pixels into a new Texture2D. The car object is destroyed
 * before the call returns, so the carGO and carController fields point at it only during a call.
 */
using UnityEngine;
using System;

public class MultiPlayerRenderCamera : MonoBehaviour
{
    public Transform carPosTransform;
    public GameObject carGO;
    public CarController carController;

    public Camera camOrtho;
    public Camera camOrthoBig;
    public Camera camTop;

    private static MultiPlayerRenderCamera _instance;

    /// <summary>
    /// Returns a 600x340 side view and a 20x40 top view of a multiplayer car. A colour, decal or
    /// tire ID past the end of its list is replaced on carData with a random valid index, e.g.
    /// ColorID 6 with 4 colours becomes 0 to 3.
    /// </summary>
    public RenderCamTextureSet getCarTexture(MultiPlayerCarData carData)
    {
        RenderCamTextureSet renderCamTextures = new RenderCamTextureSet();

        Camera camera;

        carGO = Instantiate(Resources.Load("Cars/" + carData.CarModel) as GameObject) as GameObject;
        carController = carGO.GetComponent<CarController>();
        Destroy(carGO.GetComponent<GarageFlareController>());

        carController.shadowGarageTransform.gameObject.SetActive(false);
        carController.shadowGameTransform.gameObject.SetActive(false);

        carGO.transform.parent = carPosTransform;
        carGO.transform.localPosition = UnityEngine.Vector3.zero;

        System.Random r = new System.Random();
        int availableColorsCount = carController.carData.availableColors.Length;

        if (carData.ColorID >= availableColorsCount)
        {
            carData.ColorID = r.Next(0, availableColorsCount);
        }

        carController.setColor(carController.carData.availableColors[carData.ColorID]);
        
        int availableDecalsCount = carController.carData.availableDecals.Length;

        if (carData.DecalID >= availableDecalsCount)
        {
            carData.DecalID = r.Next(0, availableDecalsCount);
        }

        carController.setDecal(carController.carData.availableDecals[carData.DecalID]);
       
        int availableTiresCount = carController.carData.availableTires.Length;

        if (carData.TireID >= availableTiresCount)
        {
            carData.TireID = r.Next(0, availableTiresCount);
        }

        carController.setTires(carController.carData.availableTires[carData.TireID]);

        // The model "actros" is framed by camOrthoBig, every other model by camOrtho.
        if (carData.CarModel == "actros")
        {
            camera = camOrthoBig;
        }
        else
        {
            camera = camOrtho;
        }

        RenderTexture renderTexture = RenderTexture.GetTemporary(600, 340, 24, RenderTextureFormat.ARGB32);
        renderCamTextures.orthoTexture = new Texture2D(600, 340, TextureFormat.ARGB32, false);

        // ReadPixels copies from RenderTexture.active, so the texture is made active and set as
        // the camera target before rendering. GL.Clear gives a fully transparent background.
        RenderTexture.active = renderTexture;
        camera.targetTexture = renderTexture;
        GL.Clear(true, true, new Color(0, 0, 0, 0), 0);

        camera.Render();
        renderCamTextures.orthoTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        renderCamTextures.orthoTexture.Apply();

        // Returns the temporary texture to the pool once its pixels are copied.
        RenderTexture.ReleaseTemporary(renderTexture);

        RenderTexture renderTextureTop = RenderTexture.GetTemporary(20, 40, 24, RenderTextureFormat.ARGB32);
        renderCamTextures.topTexture = new Texture2D(20, 40, TextureFormat.ARGB32, false);

        RenderTexture.active = renderTextureTop;
        camTop.targetTexture = renderTextureTop;
        // orthographicSize is half the view height, so 0.505 frames 1.01 times size.y: a size.y of
        // 4 gives 2.02 and a view 4.04 units tall.
        camTop.orthographicSize = carController.carData.size.y *  0.505f;
        GL.Clear(true, true, new Color(0, 0, 0, 0), 0);

        camTop.Render();
        renderCamTextures.topTexture.ReadPixels(new Rect(0, 0, renderTextureTop.width, renderTextureTop.height), 0, 0);
        renderCamTextures.topTexture.Apply();

        RenderTexture.ReleaseTemporary(renderTextureTop);

        // DestroyImmediate removes the car at once rather than at frame end, so another call in
        // the same frame does not render two cars.
        DestroyImmediate(carGO);

        return renderCamTextures;
    }

    /// <summary>
    /// Overload for a catalogue model: first colour, decal and tires, side view only, with a 16-bit
    /// depth buffer.
    /// </summary>
    public Texture2D getCarTexture(string carModel)
    {
        Camera camera;

        Texture2D texture = new Texture2D(600, 340, TextureFormat.ARGB32, false);

        carGO = Instantiate(Resources.Load("Cars/" + carModel) as GameObject) as GameObject;
        carController = carGO.GetComponent<CarController>();
        Destroy(carGO.GetComponent<GarageFlareController>());


        carController.shadowGarageTransform.gameObject.SetActive(false);
        carController.shadowGameTransform.gameObject.SetActive(false);

        carGO.transform.parent = carPosTransform;
        carGO.transform.localPosition = UnityEngine.Vector3.zero;

        carController.setColor(carController.carData.availableColors[0]);
        carController.setDecal(carController.carData.availableDecals[0]);
        carController.setTires(carController.carData.availableTires[0]);

        if (carModel == "actros")
        {
            camera = camOrthoBig;
        }
        else
        {
            camera = camOrtho;
        }

        RenderTexture renderTexture = RenderTexture.GetTemporary(600, 340, 16, RenderTextureFormat.ARGB32);

        RenderTexture.active = renderTexture;
        camera.targetTexture = renderTexture;
        GL.Clear(true, true, new Color(0, 0, 0, 0), 0);

        camera.Render();

        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture.Apply();

        RenderTexture.ReleaseTemporary(renderTexture);

        DestroyImmediate(carGO);

        return texture;
    }

    public static MultiPlayerRenderCamera instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MultiPlayerRenderCamera>();
            }
            return _instance;
        }
    }
}

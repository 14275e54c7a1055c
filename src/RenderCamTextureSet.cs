/*
 * Plain holder for two Texture2D references, topTexture and orthoTexture, with no methods.
 */
using UnityEngine;

public class RenderCamTextureSet {

	public Texture2D topTexture;
	public Texture2D orthoTexture;

}

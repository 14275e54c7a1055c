using UnityEngine;

public class MUtil_UVImage
{
	public delegate void FileSaveFunction(string pth, byte[] bytes);

	public MUtil_UVImage()
	{}

	static Color lineColor = new Color(1.0f, 0.2f, 0.2f, 0.2f);

	public static void createFromMesh(Mesh m, int submeshIdx, int width, int height, string path, FileSaveFunction fileSaveFunction, UVType uvType =UVType.uv)
	{
		int[] triangles = m.GetTriangles (submeshIdx);
		Vector2[] uv;
		if (uvType == UVType.uv)
			uv = m.uv;
		else if (uvType == UVType.uv1)
			uv = m.uv1;
		else
			uv = m.uv2;

		// Sanity check: don't store texture size which is larger than UV coordinate range
		// Min/max of uv coordinates
		float minx = 0; float miny = 0; float maxx = 1; float maxy = 1;
		for (int i = 0; i < triangles.Length; i++)
		{
			if (uv[triangles[i]].x < minx) { minx = uv[triangles[i]].x; }
			if (uv[triangles[i]].y < miny) { miny = uv[triangles[i]].y; }
			if (uv[triangles[i]].x > maxx) { maxx = uv[triangles[i]].x; }
			if (uv[triangles[i]].y > maxy) { maxy = uv[triangles[i]].y; }
		}

		if (minx<0 || miny<0 ||maxx>1 || maxy>1)
		{
			// Probably don't want people making UV textures of textures that are guaranteed to be out of range, wasting texture space
			// Output a warning, but not critical
			Debug.LogWarning("This mesh has UVs in the range "+minx+","+miny+" .. "+maxx+","+maxy+" that are outside the range 0,0 .. 1,1. The generated texture is only 0,0 to 1,1 portion of this space. This texture will tile across the UV space.");
		}

		// Construct image
		Texture2D t = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Draw the edges of each triangle
		for (int i = 0; i < triangles.Length; i+=3)
		{
			// Scaling by size-1 maps UV 1 onto the last pixel. For width 512, u = 0.5 gives x =
			// 255 and u = 1 gives x = 511.
			int x0 = (int)Mathf.Floor(uv[triangles[i]].x * (width - 1));
			int x1 = (int)Mathf.Floor(uv[triangles[i+1]].x * (width - 1));
			int x2 = (int)Mathf.Floor(uv[triangles[i+2]].x * (width - 1));
			int y0 = (int)Mathf.Floor(uv[triangles[i]].y * (height - 1));
			int y1 = (int)Mathf.Floor(uv[triangles[i+1]].y * (height - 1));
			int y2 = (int)Mathf.Floor(uv[triangles[i+2]].y * (height - 1));
			MUtil_UVImage.drawline(t, x0,y0,x1,y1);
			MUtil_UVImage.drawline(t, x1, y1, x2, y2);
			MUtil_UVImage.drawline(t, x2, y2, x0, y0);
		}
		t.Apply ();
		// save image as PNG
		byte[] imgdat = t.EncodeToPNG ();
		Object.DestroyImmediate (t);
		// Only the path and the PNG bytes are passed on; writing the file is left to the caller.
		fileSaveFunction (path, imgdat);
	}


	// MARK: Bresenham Lines
	public static void drawline(Texture2D t, int x0, int y0, int x1, int y1)
	{
		// Steep lines are transposed so x is always the major axis, which gives exactly one pixel
		// per step.
		bool steep = Mathf.Abs(y1 - y0) > Mathf.Abs(x1 - x0) ;
		if (steep)
		{
			MUtil_UVImage.Swap<int>(ref x0, ref y0);
			MUtil_UVImage.Swap<int>(ref x1, ref y1);
		}
		// Endpoints are swapped so the loop always runs with x increasing.
		if (x0 > x1)
		{
			MUtil_UVImage.Swap<int>(ref x0, ref x1);
			MUtil_UVImage.Swap<int>(ref y0, ref y1);
		}

		int dx = x1 - x0;
		int dy = Mathf.Abs(y1 - y0);
		// Starting at half of dx puts the step in y at the midpoint between rows.
		int error = dx / 2;
		int ystep = (y0 < y1) ? 1 : -1;
		int y = y0;
		for (int x = x0; x <= x1; ++x)
		{
			// the actual act of drawing pixels. If plot returns false, break out. Pottentially useful exit condition for the caller
			if (steep ? !plot(t, y, x) : !plot(t, x, y))
				break;
			error -= dy;
			if (error < 0)
			{
				y += ystep;
				error += dx;
			}
		}
	}

	public static bool plot(Texture2D t, int x, int y)
	{
		// Pixels outside the texture, such as UVs outside 0..1, are skipped instead of wrapped.
		if (x >= 0 && x < t.width && y >= 0 && y < t.height)
		{
			t.SetPixel(x, y, lineColor);
		}
		return true;  // keep going (no way to break out currently)
	}

	static void Swap<T>(ref T lhs, ref T rhs) { T temp = lhs; lhs = rhs; rhs = temp; }
}

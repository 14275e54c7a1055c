/*
 * Stretches a strip mesh along z to a given length and keeps a matching ground rectangle in x and
 * z, then each frame tests that rectangle against the car's and tells the car when the overlap
 * starts and when it ends. changeSize must run after the object is moved, since the rectangle is
 * built from the current position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraTime : MonoBehaviour
{
    [Range(0, 100)]
    public float length = 10f;
    public CarController carController;

    /// <summary>
    /// Fixed vertex indices of the strip mesh: the near-end list goes to z = length, the far-end
    /// list 0.4 beyond it, and UV entries 2 and 3 get v = 0.25 × length, so the texture repeats
    /// every 4 units.
    /// </summary>
    List<int> farEndVertices = new List<int>(new int[] { 6, 7 });
    float halfWidth = 1.59f;
    List<int> nearEndVertices = new List<int>(new int[] { 2, 3, 10, 11 });
    public Rect rect;
    bool wasColliding = false;
    List<int> yEndUVS = new List<int>(new int[] { 2, 3 });

    public void changeSize(float newLength)
    {
        length = newLength;
        Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        Vector2[] uvs = mesh.uv;
        for (int i = 0; i < vertices.Length; i++)
        {
            if (nearEndVertices.IndexOf(i) >= 0)
            {
                vertices[i].z = length;
            }
            if (farEndVertices.IndexOf(i) >= 0)
            {
                vertices[i].z = length + 0.4f;
            }
            if (yEndUVS.IndexOf(i) >= 0)
            {
                uvs[i].y = 0.25f * length;
            }
        }
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.RecalculateBounds();
        rect = new Rect(transform.position.x - halfWidth, transform.position.z, halfWidth * 2f, length);
    }

    void Start()
    {
        carController = GameController.carController;
    }

    void Update()
    {
        if (rect.Overlaps(carController.rect))
        {
            if (!wasColliding)
            {
                wasColliding = true;
                carController.ExtraTimeColliderEnter();
            }
        }
        else
        {
            if (wasColliding)
            {
                wasColliding = false;
                carController.ExtraTimeColliderExit();
            }
        }
    }
}

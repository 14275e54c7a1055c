/*
 * Represents an undirected mesh edge by two sorted vertex indices. Edges compare and hash equal
 * regardless of vertex order or the triangle they came from.
 */
using System;
using UnityEngine;

public class MUtil_Edge
{
	public int v1, v2, triangleIdx;
	public Vector3 centerInWorld;

	public MUtil_Edge (int vv1, int vv2, int triIdx)
	{
		if (vv1 == vv2) {
			throw new Exception ("edge cannot have v1 = v2");
		}
		// Sorting makes (5,3) and (3,5) both store v1=3 and v2=5.
		this.v1 = vv1 >= vv2 ? vv2 : vv1;
		this.v2 = vv1 >= vv2 ? vv1 : vv2;
		triangleIdx = triIdx;
		centerInWorld = Vector3.zero;
	}

	public override bool Equals (object obj)
	{
		// If parameter is null, return false.
		if (obj != null && obj is MUtil_Edge) {
			MUtil_Edge a = (MUtil_Edge)obj;
			if (v1 == a.v1 && v2 == a.v2) {
				return true;
			}
		}
		return false;
	}

	public override int GetHashCode ()
	{
		return v1 ^ v2;
	}
}

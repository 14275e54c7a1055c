/*
 * Concatenates an array and a list into a new array, with the array items first.
 */
using System.Collections.Generic;
using System;


public class MUtil_ArrayUtils<T> {

	public static T[] combineArrays(T[] a, List<T>b) {
				T[] c = new T[a.Length + b.Count];
				a.CopyTo (c, 0);
				// The list starts at index a.Length, so after 2 array items it begins at index 2.
				b.CopyTo (c, a.Length);
				return c;
		} 
}

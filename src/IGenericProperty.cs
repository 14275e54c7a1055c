/*
 * Implementers expose only a read-only propertyName string through this interface.
 */
using UnityEngine;


public interface IGenericProperty
{
	string propertyName { get; }
}

using System.Linq;
using UnityEngine;


/// <summary>
/// used to exclude properties from having values copied from one tween to another
/// </summary>
public enum GoDuplicatePropertyRuleType
{
    /// <summary>
    /// None is the zero value, so it is the rule an unset field holds.
    /// </summary>
    None,
    RemoveRunningProperty,
    DontAddCurrentProperty
}

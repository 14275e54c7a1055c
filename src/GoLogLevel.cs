/*
 * Log levels ordered None, Info, Warn, Error, valued 0 to 3 ascending.
 */
using UnityEngine.Assertions;


public enum GoLogLevel
{
    None,
    Info,
    Warn,
    Error
}

/// <summary>
/// Selects a UV channel, uv, uv1 or uv2, valued 0 to 2.
/// </summary>
public enum UVType
{
    uv,
    uv1,
    uv2,
}

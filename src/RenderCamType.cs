/// <summary>
/// Two render camera kinds, TOP and ORTHO, valued 0 and 1.
/// </summary>
public enum RenderCamType
{
    TOP,
    ORTHO
}

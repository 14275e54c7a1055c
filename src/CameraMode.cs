/// <summary>
/// Camera modes: three viewpoints plus SLOWMOTION, implicitly valued 0 to 3.
/// </summary>
public enum CameraMode
{
    TOP,   //0
    HOOD,  //1
    BACK,  //2
    SLOWMOTION //3
}

/// <summary>
/// Four input schemes, GYRO, STEERING_WHEEL, BUTTONS and JOYSTICK, valued 0 to 3.
/// </summary>
public enum ControlMode
{
    GYRO,
    STEERING_WHEEL,
    BUTTONS,
    JOYSTICK
}

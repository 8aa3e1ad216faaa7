/// <summary>
/// The role RegisterCamera gives its camera (hold, gameplay camera, button, HUD or render camera).
/// </summary>
public enum CameraType
{
    hold,
    camera,
    buttonCam,
    hudCam,
    renderCam
}

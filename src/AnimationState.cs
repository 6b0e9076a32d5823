/// <summary>
/// Playback state of SpriteAnimationController.
/// </summary>
public enum AnimationState
{
    Wait,
    InProgress,
    InLoop,
    Stopping
}

/// <summary>
/// The animated character of Prefabs/Character: idle, moods and the decision animations.
/// </summary>
public class CharacterAnimator : SpineAnimator
{
    /// <summary>
    /// Queues the animation after the current one instead of cutting it off.
    /// </summary>
    public void AppendAnimation(string animationName, bool loop)
    {
        _skeletonGraphic.AnimationState.AddAnimation(0, animationName, loop, 0f);
    }
}

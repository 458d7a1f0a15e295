/// <summary>
/// The builder and the floor of the build structure panel.
/// </summary>
public class BuilderPanelAnimation : SpineAnimator
{
}

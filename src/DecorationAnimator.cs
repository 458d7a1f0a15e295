/// <summary>
/// The animated decoration of Prefabs/Decoration: idle, fart, happy, shocking and function.
/// </summary>
public class DecorationAnimator : SpineAnimator
{
}

/*
 * Declares a timeline applied to a skeleton given last and current time, an event list, alpha and
 * two bool flags, and identified by an int property id. An internal enum lists fourteen timeline
 * kinds.
 */
namespace Spine
{
    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, bool setupPose, bool mixingOut);
        int PropertyId { get; }
    }

    internal enum TimelineType
    {
        Rotate,
        Translate,
        Scale,
        Shear,
        Attachment,
        Color,
        Deform,
        Event,
        DrawOrder,
        IkConstraint,
        TransformConstraint,
        PathConstraintPosition,
        PathConstraintSpacing,
        PathConstraintMix
    }
}

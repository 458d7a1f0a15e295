/*
 * String constants for trigger and update categories, plus UserDecision, which pairs a decision id
 * and the number of times it was answered with its Decision object.
 */
namespace RED.Models
{
    public class TriggerType
    {
        public const string Population = "Population";
        public const string Carbon = "Carbon";
        public const string Happiness = "Happiness";
    }

    public class UpdateType
    {
        public const string AnswerDecision = "AnswerDecision";
        public const string TimerRefresh = "TimerRefresh";
        public const string Debug = "Debug";
    }

    public class UserDecision
    {
        public UserDecision(){}
        public int DecisionId { get; set; }
        public int AnswerCount { get; set; }

        public Decision Decision { get; set; }
    }
}

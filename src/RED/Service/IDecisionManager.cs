/*
 * Declares decision generation per character type id, answering with a string outcome type and a
 * free flag, and lookups by decision id.
 */
using System.ComponentModel;
using RED.Models;

namespace RED.Service
{
    public interface IDecisionManager : System.ComponentModel.INotifyPropertyChanged
    {
        DecisionData GenerateDecision(int characterTypeId);
        void AnswerDecision(DecisionData decisionData, string outcomeType, bool isFree);
        RED.Models.Decision GetDecision(int decisionId);
        string GetCharacterTypeName(int characterTypeId);
    }
}

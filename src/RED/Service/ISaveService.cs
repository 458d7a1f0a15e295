/*
 * Declares a settable resume trigger, the current decision data, and a call for when resuming
 * finishes.
 */
using System.ComponentModel;
using RED.Models;
using SQLite4Unity3d;

namespace RED.Service
{
    public interface ISaveService : System.ComponentModel.INotifyPropertyChanged
    {
        bool TriggerResume { get; set; }
        DecisionData CurrentDecisionData { get; }

        void OnResumeGameFinished();
    }
}

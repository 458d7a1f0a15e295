/*
 * Declares tutorial progress as a bit-flag set with set, unset and has calls, a settable
 * first-game flag, and a call that activates the citizen decision.
 */
using System;
using SQLite4Unity3d;

namespace RED.Service
{
    /// <summary>
    /// Each of the 23 named flags is a single distinct bit from 0x1 to 0x400000, so any combination
    /// fits in an int; for example, Intro | Year is 6.
    /// </summary>
    [Flags]
    public enum TutorialFlag
    {
        None = 0x00000000,
        GameStart = 0x00000001,
        Intro = 0x00000002,
        Year = 0x00000004,
        Population = 0x00000008,
        Build = 0x00000010,
        Eco = 0x00000020,
        NonEco = 0x00000040,
        BuildChoose = 0x00000080,
        BuildResult = 0x00000100,
        News = 0x00000200,
        Character = 0x00000400,
        Decision = 0x00000800,
        DecisionResult = 0x00001000,
        Carbon = 0x00002000,
        Growth = 0x00004000,
        Treasury = 0x00008000,
        GameWin = 0x00010000,
        GameLose = 0x00020000,
        Finish = 0x00040000,
        DecisionChoose = 0x00080000,
        DecisionResultClose = 0x00100000,
        SecondDecision = 0x00200000,
        EndFirstGame = 0x00400000,
    }

    public interface ITutorialService : System.ComponentModel.INotifyPropertyChanged
    {
        bool IsFirstGame { get; set; }

        void SetTutorialFlag(TutorialFlag flag);
        void UnsetTutorialFlag(TutorialFlag flag);
        bool HasTutorialFlag(TutorialFlag flag);

        void ActivateCitizenDecision();
    }
}

/*
 * Declares read access to user gems, tokens, name and high scores, with change notification. It
 * also declares enums naming map object kinds and map change kinds.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    public interface IUserData : System.ComponentModel.INotifyPropertyChanged
    {
        bool UpdateGem { get; }

        long GetGem();
        long GetToken();
        string GetName();

        long HighScorePopulation { get; }
        int HighScoreRank { get; }

        /// <summary>
        /// HighScoreMonths is the only settable member of IUserData.
        /// </summary>
        int HighScoreMonths { get; set; }

        double FreeSpinCountDown { get; }
    }

    public enum MapObjectType
    {
        None,
        Structure,
        Prop
    }

    /// <summary>
    /// None is 0, so a default value reads as no change.
    /// </summary>
    public enum UserMapChangeType
    {
        None,
        InitProps,
        FirstStructure,
        Add,
        Remove,
        ChangeStructureLevel,
        Replace,
        ClearMap,
        ChangeSeason,
        EmergencyState,
        LoadMap,
        RemoveAllStructures,
        InitSeason
    }
}

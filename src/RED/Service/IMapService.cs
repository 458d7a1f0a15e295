/*
 * Declares map services with change notification. There are change logs for the live and
 * high-score maps, each with its own read-only trigger, plus sprite, prop layout, prop and tile
 * lookups, structure removal, and snapshot save, load and clear calls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RED.Models;
using SQLite4Unity3d;
using UnityEngine;

namespace RED.Service
{
    public interface IMapService : INotifyPropertyChanged
    {
        bool TriggerMapChange { get; }
        bool TriggerHighScoreMapChange { get; }
        List<RED.Models.UserMapChangeLog> UserMapChangeLog { get; }
        List<RED.Models.UserMapChangeLog> HighScoreUserMapChangeLog { get; }

        RED.Models.IStructureSpriteInfo GetStructureSprites(int structureId);
        List<RED.Models.MapPropLayout> GetMapPropLayout(
            int patternType);
        RED.Models.Season.SeasonEnum CurrentSeason { get; }
        bool TriggerEmergencyState { get; }
        Prop GetProp(int propId);
        /// <summary>
        /// Looks up by tile x and y, while IStructureService takes its map objects as a dictionary
        /// keyed by a single int.
        /// </summary>
        UserMapObject GetMapObject(int x, int y);
        int MapPropLayoutId { get; }

        void RemoveAllStructures();

        void LoadMapSnapshot();
        void LoadHighScoreSnapshot();
        void SaveHighScoreSnapshot();
        void ClearHighScoreSnapshot();
    }
}

/*
 * Declares the central game state contract. It covers trigger properties; read-only status objects
 * for carbon, population, climate, date and treasury; video permission flags; and game lifecycle
 * calls such as start, finish check, revert and leave. It extends INotifyPropertyChanged, so
 * observers can subscribe to PropertyChanged. Character status is the one status fetched through a
 * method, keyed by character type id.
 */
using System;
using System.ComponentModel;
using RED.Models;
using SQLite4Unity3d;

#pragma warning disable 0067

namespace RED.Service
{
    public interface IGameStateService : INotifyPropertyChanged
    {
        /// <summary>
        /// Triggers come in two shapes: bools, and Int64 ones that hold a number rather than a yes
        /// or no.
        /// </summary>
        bool TriggerUpdateCityUI { get; set; }
        bool TriggerGameFinish { get; set; }
        bool TriggerGameStart { get; set; }
        bool TriggerEmergencyState { get; set; }
        bool TriggerOverPopState { get; set; }
        Int64 TriggerOverPopDeductionEffect { get; set; }
        Int64 TriggerCarbonGrowthDeductionEffect { get; set; }
        Int64 TriggerPetFartCarbon { get; set; }
        Int64 TriggerPetEmitTreasury { get; set; }
        Int64 TriggerDecoEmitTreasury { get; set; }
        Int64 TriggerDecoEmitCarbon { get; set; }
        bool TriggerHelpPanel { get; set; }
        bool TriggerBuildPanel { get; set; }
        bool TriggerRevertCarbon { get; set; }
        Int64 TriggerScientistPenalty { get; set; }
        Int64 TriggerCitizenPenalty { get; set; }
        Int64 TriggerCapitalistPenalty { get; set; }
        /// <summary>
        /// These three are read-only, unlike the settable triggers above.
        /// </summary>
        bool IsPopulationCapMet { get; }
        Int64 PopulationCap { get; }
        bool CanBuildNextBuilding { get; }

        void StartNewGame();
        void CheckGameFinish();
        bool IsGameWin();
        int GetDecisionsMadeCount();
        int GetHighestDecisionGroupId();
        /// <summary>
        /// Takes a character type id, whereas the other statuses below are parameterless
        /// properties.
        /// </summary>
        RED.Models.ICharacterStatus GetCharacterStatus(int characterTypeId);
        RED.Models.ICarbonStatus CarbonStatus{get;}
        RED.Models.IPopulationStatus PopulationStatus{get;}
        RED.Models.IClimateStatus ClimateStatus { get; }
        RED.Models.IDateTimeStatus DateTimeStatus { get; }
        RED.Models.ITreasuryStatus TreasuryStatus { get; }
        /// <summary>
        /// Five settable bools named for tip, build, decision, carbon and lose.
        /// </summary>
        bool CanPlayVideoInTip { get; set; }
        bool CanPlayVideoInBuild { get; set; }
        bool CanPlayVideoInDecision { get; set; }
        bool CanPlayVideoInCarbon { get; set; }
        bool CanPlayVideoInLose { get; set; }

        void RevertGameOver();
        void LeaveGame(bool isWin);
    }
}

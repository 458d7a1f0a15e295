/*
 * Declares the top-level user data service, from which callers reach the other game services,
 * along with user creation, currency handling, pause state and forwarded lookups. Three services
 * are exposed as properties; the rest come from getter methods.
 */
using System.Collections.Generic;
using Melsatra.Data;
using RED.Models;
using SQLite4Unity3d;
using UnityEngine;
using System;

namespace RED.Service
{
    public interface IUserDataService : System.ComponentModel.INotifyPropertyChanged
    {
        bool CreateUser(string name);
        void CreateUserStat();
        void MoveBufferToMain(Currency curr, long amount);
        RED.Models.IUserData GetUserData();
        RED.Models.GeneralConfig GeneralConfig { get; }
        IGameStateService GameStateService { get; }
        INewsService NewsService { get; }
        IPopulationService PopulationService { get; }
        IDecisionManager GetDecisionManager();
        RED.Models.IDebugManager GetDebugManager();
        IMapService GetUserMapService();
        IDecorationService GetDecorationService();
        ICharacterService GetCharacterService();
        IIapDataService GetIapDataService();
        IStructureService GetStructureService();
        IGachaService GetGachaService();
        RED.Models.IRewardService GetRewardService();
        ITranslationService GetTranslationService();
        ITutorialService GetTutorialService();
        /// <summary>
        /// Resolves to RED.Service.ISocialService, since this namespace declares its own type of
        /// that name and Melsatra.SocialService is not imported.
        /// </summary>
        ISocialService GetSocialService();
        IStatService GetStatService();
        ICheatService GetCheatService();
        ISaveService GetSaveService();
        /// <summary>
        /// Returned as Int32, while gem balances and spends elsewhere are long.
        /// </summary>
        Int32 GetTipGemCost();

        void Pause(bool isPause);
        /// <summary>
        /// Pause takes the new state, and IsPaused reads it back as a read-only property.
        /// </summary>
        bool IsPaused{get;}
        void StartNewGame();
        RED.Models.RewardData GetPopulationReward(long population);
        int GetTargetYears();
        /// <summary>
        /// Same signature as IDecisionManager.GetCharacterTypeName.
        /// </summary>
        string GetCharacterTypeName(int characterTypeId);
        string GetCharacterSpriteName(int characterTypeId);
        /// <summary>
        /// Same signatures as ITranslationService's lookups, so callers need not fetch that service
        /// first.
        /// </summary>
        string GetTranslatedText(string key);
        List<string> GetTranslatedTextList(string key);
        /// <summary>
        /// Takes a Currency, whereas the gain and spend calls below fix the currency in their names
        /// and take only the amount.
        /// </summary>
        bool CanSpend(Currency c, long amt);
        void GainGem(long amt);
        void GainToken(long amt);
        void SpendGem(long amt);
        void SetCityName(string text);
        void GainEndGameRewards();
        void CloudSaveProcess(Action uploadCB);
    }
}

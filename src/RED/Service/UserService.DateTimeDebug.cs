/*
 * Holds debug and housekeeping entry points on the user service. A cloud-save handoff flushes and
 * closes the local SQLite store around an upload callback. A monthly calendar tick is driven by a
 * countdown. Debug commands directly edit population, carbon, happiness, map structures,
 * decorations and paid status. Each city or map edit sets TriggerUpdateCityUI or TriggerMapChange
 * so the UI picks it up, and the interface accessors return the service itself.
 */
using Melsatra.Data;
using System;
using UnityEngine;
using RED.Models;
namespace RED.Service
{
    public partial class UserService
    {
        public void CloudSaveProcess(Action uploadCB)
        {

            // Nothing happens when no callback is given; the sign-out, save, commit and disconnect
            // only run together with an upload.
            if (uploadCB != null)
            {
                this.UpdateSignOut(true);
                this.CommitSave();
                // The callback runs while the database is committed and disconnected, and Init
                // afterward reopens it with the same two file names so the service can keep using
                // it.
                _isqliteDBService.Commit();
                _isqliteDBService.Disconnect();
                uploadCB();
                _isqliteDBService.Init("user.gamedata", "app.gamedata");
            }
        }

        #region IDateTimeService
        public IDateTimeService DateTimeService
        {
            get { return this; }
        }

        /// <summary>
        /// Each call takes one from the month countdown, and when it reaches zero or below the
        /// month advances and the countdown restarts from GeneralConfig.MonthRefreshTime. For
        /// example, Month 12, Year 3 with countdown 1 becomes Month 1, Year 4, and ElapsedMonths
        /// goes up by one.
        /// </summary>
        public void UpdateDateTimeCooldowns(IDateTimeStatus timeParams)
        {
            // Update Month
            timeParams.RemainMonthRefreshTime--;
            if (timeParams.RemainMonthRefreshTime <= 0)
            {
                timeParams.Month++;
                if (timeParams.Month > 12)
                {
                    timeParams.Month = 1;
                    timeParams.Year++;
                }
                timeParams.ElapsedMonths++;
                timeParams.RemainMonthRefreshTime = GeneralConfig.MonthRefreshTime;
            }
        }
        #endregion

        #region IDebugManager
        public IDebugManager GetDebugManager()
        {
            return this;
        }

        public void ChangePopulation(long amount)
        {
            UserCityState.Population += amount;
            // Population is floored at zero, so a large negative amount empties it rather than
            // making it negative.
            if (UserCityState.Population < 0) UserCityState.Population = 0;
            OnPopulationChanged("Positive");


            // Carbon totals are re-announced after a population change as well, with the same
            // state passed as both arguments.
            OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);

            TriggerUpdateCityUI = true;
        }
        public void ChangeCarbonEmission(long amount)
        {
            UserCityState.AccumulatedCarbonEmission += amount;
            OnTotalCarbonEmissionsChanged(UserCityState, UserCityState);

            TriggerUpdateCityUI = true;
        }
        public void ChangeHappiness(int characterTypeId, float amount)
        {
            // The indexer means an unknown character type id throws rather than being skipped.
            // Happiness is kept within 0..1, so 0.9 + 0.3 becomes 1.
            UserMapCharacter character = UserMapCharacterDictionary[characterTypeId];
            character.Happiness += amount;
            if (character.Happiness < 0) character.Happiness = 0f;
            if (character.Happiness > 1) character.Happiness = 1f;



            switch (characterTypeId)
            {
                case CharacterType.ScientistId:
                    break;
                case CharacterType.CapitalistId:
                    break;
                case CharacterType.CitizenId:
                    break;
            }

            TriggerUpdateCityUI = true;
        }

        public void LoadEndGameMap(bool isEco)
        {

            // The map is cleared first, then BuildStructure runs MAX_STRUCTURE_COUNT times. Every
            // resulting structure is raised to its BuildBlockCap and each change is logged before
            // the map refresh flag is set.
            this.ClearMapStructures();
            for (int i = 0; i < UserService.MAX_STRUCTURE_COUNT; i++)
            {
                this.BuildStructure(isEco);
            }

            foreach (var structure in _userMapGridObjects.Values)
            {
                if (structure.ObjectType == MapObjectType.Structure)
                {
                    structure.ObjectLevel = structure.BuildBlockCap;
                    LogMapChange(UserMapChangeType.ChangeStructureLevel, structure, structure.ObjectLevel, false);
                }
            }

            TriggerMapChange = true;
        }

        public void UnlockAllDecorations()
        {
            // Every catalog decoration is marked owned through its user record.
            var decorationIds = _decorationDictionary.Keys;
            foreach (var decorationId in decorationIds)
            {
                var userDecoration = GetUserDecoration(decorationId);

                this.SetDecortaionOwned(userDecoration);
            }
        }
        public void ResetPaidUserStatus()
        {
            // The purchase flag is cleared and persisted immediately.
            this.UserStat.HasBoughtGem = false;
            this.UserStat.Save();
        }
        #endregion
    }
}

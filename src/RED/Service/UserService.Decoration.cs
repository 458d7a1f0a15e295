/*
 * Manages decorations grouped by type. It loads the platform-filtered catalog, pairs it with
 * per-user ownership and selection records, and keeps one selected decoration per type. The
 * selected pet and deco piece are wrapped in map objects whose cooldowns are ticked by
 * UpdateDecorationCooldowns. When they fire, they release treasury or carbon into the city and set
 * emit triggers and animations, and tapping them releases their active effect. InitUserDecoration
 * and InitMapDecorations read the catalog dictionary that InitDecorations fills.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

using RED.Models;
using Melsatra.Data;

namespace RED.Service
{
    public partial class UserService
    {
        #region IDecorationManager

        /// <summary>
        /// 기본 Decoration 정보를 초기화한다.
        /// 단 플랫폼에 맞지 않은 Decoration은 제외한다.
        /// </summary>
        public void InitDecorations()
        {
            // Rows whose Platform is empty, null or Android are kept. Others are left out of the
            // catalog and therefore out of every lookup that reads it.
            this._decorationDictionary = this.Connection.Table<Decoration>()
                .Where(x => x.Platform == string.Empty ||
                            x.Platform == null ||
                            x.Platform == "Android")
                .ToDictionary(x => x.DecorationId);

        }

        /// <summary>
        /// 입력된 Decoration ID에 대한 기본 Decoration 정보를 반환한다.
        /// </summary>
        public Decoration GetDecoration(int decorationId)
        {
            if (this._decorationDictionary.ContainsKey(decorationId))
            {
                return this._decorationDictionary[decorationId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// User의 Decoration 정보를 초기화한다.
        /// 단 플랫폼에 맞지 않은 Decoration은 제외한다.
        /// </summary>
        private void InitUserDecoration()
        {
            // Create user decoration data and save
            this._userDecorationDictionary = this.Connection.Table<UserDecoration>().ToList()
                .Where(x => this._decorationDictionary.ContainsKey(x.DecorationId))
                .ToDictionary(x => x.DecorationId);

            // Stored user records for decorations not in the catalog are dropped. Each catalog
            // entry without a record gets a new persisted one, owned and selected when the entry
            // is Default, and the selected ids are gathered per type.
            var userDecorationsDistinct = new Dictionary<int, List<int>>();
            foreach (var pair in this._decorationDictionary)
            {
                var userDecoration = this.GetUserDecoration(pair.Key);
                if (userDecoration == null)
                {
                    userDecoration = new UserDecoration();
                    userDecoration.DecorationId = pair.Key;
                    userDecoration.IsOwned = pair.Value.Default;
                    userDecoration.IsSelected = pair.Value.Default;
                    userDecoration.Create();
                    this._userDecorationDictionary[pair.Key] = userDecoration;
                }
                userDecoration.Decoration = pair.Value;

                if (userDecoration.IsSelected)
                {
                    if (!userDecorationsDistinct.ContainsKey(userDecoration.Decoration.DecorationType))
                        userDecorationsDistinct[userDecoration.Decoration.DecorationType] = new List<int>();

                    userDecorationsDistinct[userDecoration.Decoration.DecorationType].Add(userDecoration.DecorationId);
                }
            }

            // Where a type has more than one selected, the first id gathered keeps its selection
            // and the rest are cleared and saved. With two Default floors, the one enumerated
            // first stays selected.
            foreach (var selectedIdsOfType in userDecorationsDistinct)
            {
                if (selectedIdsOfType.Value.Count > 1)
                {
                    var list = selectedIdsOfType.Value;
                    for (int i = 1; i < list.Count; i++)
                    {
                        var targetUserDeco = this.GetUserDecoration(list[i]);
                        if (targetUserDeco != null)
                        {
                            targetUserDeco.IsSelected = false;
                            targetUserDeco.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 맵 상에서 보여줄 Pet, Decoration, Floor 정보를 초기화한다.
        /// </summary>
        private void InitMapDecorations()
        {
            // The ids come from GetSelectedDecorationIdByType, which gives 0 when nothing of that
            // type is selected, and that id is what GetDecoration is asked for below.
            this.PetSelectedSource.DecorationId = this.GetSelectedDecorationIdByType(DecorationTypeValue.Pet);
            this.PetSelectedSource.Action = RED.Models.DecorationSelected.AnimationIndex.Idle;

            this.DecorationSelectedSource.DecorationId = this.GetSelectedDecorationIdByType(DecorationTypeValue.DecoPiece);
            this.DecorationSelectedSource.Action = RED.Models.DecorationSelected.AnimationIndex.Idle;

            this._userMapPet = new UserMapDecoration();
            this._userMapPet.InitDecoration(this.GetDecoration(this.PetSelectedSource.DecorationId));

            this._userMapDecoPiece = new UserMapDecoration();
            this._userMapDecoPiece.InitDecoration(this.GetDecoration(this.DecorationSelectedSource.DecorationId));


            // Floor has no map object, so only its id is kept. FloorSelected is left unchanged
            // when no floor is selected.
            var userDeco = this._userDecorationDictionary.Values
                .Where(x => x.DecorationType == DecorationTypeValue.Floor && x.IsSelected).FirstOrDefault();

            if (userDeco != null)
            {
                this.FloorSelected = userDeco.DecorationId;
            }
        }

        /// <summary>
        /// 입력된 Decoration ID에 대한 User Decoration 정보를 반환한다.
        /// </summary>
        public UserDecoration GetUserDecoration(int decorationId)
        {
            if (this._userDecorationDictionary.ContainsKey(decorationId))
            {
                return this._userDecorationDictionary[decorationId];
            }
            else
            {
                return null;
            }
        }

        #region Map Decoration

        /// <summary>
        /// The instance is created on first access and reused, so PetSelected and
        /// InitMapDecorations work on the same object.
        /// </summary>
        DecorationSelected PetSelectedSource
        {
            get
            {
                if (this._petSelectedSource == null)
                {
                    this._petSelectedSource = new DecorationSelected();
                }

                return this._petSelectedSource;
            }
        }

        DecorationSelected DecorationSelectedSource
        {
            get
            {
                if (this._decorationSelectedSource == null)
                {
                    this._decorationSelectedSource = new DecorationSelected();
                }

                return this._decorationSelectedSource;
            }
        }

        #endregion
        #endregion

        public IDecorationService GetDecorationService()
        {
            return this;
        }

        #region IDecorationService

        #region Map Decoration

        /// <summary>
        /// When UpdateCountdown returns true, the passive effect fires, which also resets that
        /// cooldown.
        /// </summary>
        public void UpdateDecorationCooldowns()
        {
            if (this._userMapPet.UpdateCountdown())
            {
                this.TriggerPetEffect();
            }

            if (this._userMapDecoPiece.UpdateCountdown())
            {
                this.TriggerDecoEffect();
            }
        }

        /// <summary>
        /// 펫에 대한 이벤트 효과를 처리한다.
        /// </summary>
        private void TriggerPetEffect(bool active = false)
        {
            // The active flag splits the effects. A tap releases only the effect matching the
            // decoration's ActiveEffectType, and the timer releases every other non-zero one. A
            // pet whose active type is Treasury gives coins only on tap and carbon only on
            // cooldown.
            bool doAction = false;

            if (this._userMapPet.TreasuryReleaseAmount != 0)
            {
                if ((active && this._userMapPet.Decoration.ActiveEffectType == DecorationEffectType.Treasury)
                    || (false == active && this._userMapPet.Decoration.ActiveEffectType != DecorationEffectType.Treasury))
                {
                    // The trigger field carries the released amount alongside the status change.
                    this.TriggerPetEmitTreasury = this._userMapPet.TreasuryReleaseAmount;
                    this.TreasuryStatus.Treasury += this._userMapPet.TreasuryReleaseAmount;
                    doAction = true;
                }
            }

            if (this._userMapPet.CarbonReleaseAmount != 0)
            {
                if ((active && this._userMapPet.Decoration.ActiveEffectType == DecorationEffectType.Carbon)
                    || (false == active && this._userMapPet.Decoration.ActiveEffectType != DecorationEffectType.Carbon))
                {
                    this.TriggerPetFartCarbon = this._userMapPet.CarbonReleaseAmount;
                    this.CarbonStatus.AccumulatedCarbonEmission += this._userMapPet.CarbonReleaseAmount;
                    doAction = true;
                }
            }

            // The animation switches only if something was actually released.
            if (doAction)
            {
                this.PetSelectedSource.Action = RED.Models.DecorationSelected.AnimationIndex.Fart;
            }

            // Only the passive path resets the cooldown; taps leave the timer running.
            if (false == active)
            {
                this._userMapPet.ResetCooldown();
            }
        }

        /// <summary>
        /// Decoration Piece에 대한 이벤트 효과를 처리한다.
        /// </summary>
        private void TriggerDecoEffect(bool active = false)
        {
            // Follows the same rules as the pet effect, applied to the deco piece with its own
            // triggers and the Function animation.
            bool doAction = false;

            if (this._userMapDecoPiece.TreasuryReleaseAmount != 0)
            {
                if ((active && this._userMapDecoPiece.Decoration.ActiveEffectType == DecorationEffectType.Treasury)
                    || (false == active && this._userMapDecoPiece.Decoration.ActiveEffectType != DecorationEffectType.Treasury))
                {
                    this.TriggerDecoEmitTreasury = this._userMapDecoPiece.TreasuryReleaseAmount;
                    this.TreasuryStatus.Treasury += this._userMapDecoPiece.TreasuryReleaseAmount;
                    doAction = true;
                }
            }

            if (this._userMapDecoPiece.CarbonReleaseAmount != 0)
            {
                if ((active && this._userMapDecoPiece.Decoration.ActiveEffectType == DecorationEffectType.Carbon)
                    || (false == active && this._userMapDecoPiece.Decoration.ActiveEffectType != DecorationEffectType.Carbon))
                {
                    this.TriggerDecoEmitCarbon = this._userMapDecoPiece.CarbonReleaseAmount;
                    this.CarbonStatus.AccumulatedCarbonEmission += this._userMapDecoPiece.CarbonReleaseAmount;
                    doAction = true;
                }
            }
            
            if (doAction)
            {
                this.DecorationSelectedSource.Action = RED.Models.DecorationSelected.AnimationIndex.Function;
            }

            if (false == active)
            {
                this._userMapDecoPiece.ResetCooldown();
            }
        }

        public IDecorationSelected PetSelected
        {
            get { return this.PetSelectedSource; }
        }

        public IDecorationSelected DecorationSelected
        {
            get { return this.DecorationSelectedSource; }
        }

        public void TapPet()
        {
            this.TriggerPetEffect(true);
        }

        public void TapDeco()
        {
            this.TriggerDecoEffect(true);
        }

        #endregion

        /// <summary>
        /// 입력된 Decoration ID에 대한 User Decoration 정보를 반환한다.
        /// </summary>
        public IDecorationData GetDecorationData(int decorationId)
        {
            // Exposes the user record through the data interface, or null for unknown ids.
            return this.GetUserDecoration(decorationId);
        }

        /// <summary>
        /// 입력된 Decoration Type에 해당하는 Decoration ID 목록을 반환한다.
        /// </summary>(펫,소품,매트)
        public List<int> GetDecorationIdsByDecorationType(int decorationType)
        {
            // Built once, on first call, for every type from Pet through Floor, with ids ordered
            // by Sequence and cached. A type outside that range throws from the indexer.
            if (this._decorationTypeToDecorationIdsDictionary == null)
            {
                this._decorationTypeToDecorationIdsDictionary = new Dictionary<int, List<int>>();
                for (int type = DecorationTypeValue.Pet; type <= DecorationTypeValue.Floor; type++)
                {
                    this._decorationTypeToDecorationIdsDictionary[type] =
                        new List<int>(
                            this._decorationDictionary.Values
                            .Where(x => x.DecorationType == type)
                            .OrderBy(x => x.Sequence)
                            .Select(x => x.DecorationId)
                        );
                }
            }

            return this._decorationTypeToDecorationIdsDictionary[decorationType];
        }

        /// <summary>
        /// 입력된 Decoration ID를 사용하도록 User Decoration 정보를 갱신한다.
        /// </summary>
        public void UseDecoration(int decorationId)
        {
            this.UseDecoration(decorationId, true);
        }

        private void UseDecoration(int decorationId, bool commit)
        {
            // Every other selected decoration of the same type is deselected and saved, leaving
            // this one as the only selection. CommitSave follows only when commit is true.
            var userDecoration = this.GetUserDecoration(decorationId);
            var decorationIds = this.GetDecorationIdsByDecorationType(userDecoration.DecorationType);

            for (int i = 0; i < decorationIds.Count; i++)
            {
                var targetUserDeco = this.GetUserDecoration(decorationIds[i]);

                if (targetUserDeco == userDecoration)
                {
                    userDecoration.IsSelected = true;
                    userDecoration.Save();
                }
                else if (targetUserDeco.IsSelected)
                {
                    targetUserDeco.IsSelected = false;
                    targetUserDeco.Save();
                }

            }

            if (commit)
            {
                this.CommitSave();
            }
        }

        /// <summary>
        /// 입력된 Decoration Type에 해당 하는 선택된 Decoration ID를 반환한다.
        /// </summary>
        public int GetSelectedDecorationIdByType(int decorationType)
        {
            // Returns the first selected id in Sequence order, or 0 when none of that type is
            // selected.
            var decorationIds = this.GetDecorationIdsByDecorationType(decorationType);

            for (int i = 0; i < decorationIds.Count; i++)
            {
                var userDecoration = this.GetUserDecoration(decorationIds[i]);
                if (userDecoration.IsSelected)
                {
                    return userDecoration.DecorationId;
                }
            }
            return 0;
        }

        #endregion
    }
}

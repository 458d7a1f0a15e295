/*
 * Models one map character: its ids, happiness and countdown, saved as a flat MiniJSON object,
 * plus a small state machine that drives its animation. Countdown is ticked by callers; when the
 * counter crosses its thresholds it calls ChangeState. ChangeState runs the leave handler of the
 * old state, then the enter handler of the new one. Enter handlers play an animation through
 * CharacterAnimationControl and set the next countdown, several of them using the
 * ICharacterService passed to Init. Of the properties, only Happiness raises PropertyChanged.
 */
using Melsatra.ISOMap.MiniJSON;
using RED.Service;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace RED.Models {
    public class UserMapCharacter : INotifyPropertyChanged, ICharacterStatus {
        public event PropertyChangedEventHandler PropertyChanged;

        private const string CharacterTypeIdKey = "ctid";
        private const string CharacterIdKey = "cid";
        private const string HappinessKey = "h";
        private const string PrevHappinessKey = "ph";
        /// <summary>
        /// Saved key for RemainCountdown.
        /// </summary>
        private const string RemainCountdownKey = "irt";
        private const string CurrentHappinessRangeKey = "chr";
        private const string StateKey = "state";
        private const string PenaltyLevelKey = "plvl";

        int _characterId;
        float _happiness;

        /// <summary>
        /// LoadJson refuses input that lacks any of these keys.
        /// </summary>
        readonly string[] AllUserMapCharacterJsonKeys = new string[] {
            CharacterTypeIdKey,
            CharacterIdKey,
            HappinessKey,
            PrevHappinessKey,
            RemainCountdownKey,
            CurrentHappinessRangeKey,
            StateKey,
            PenaltyLevelKey
        };

        public int CharacterTypeId { get; set; }

        public int CharacterId {
            get { return _characterId; }
            // Forwards the id to the animation control when one is attached. Setting the id before
            // the control is assigned only stores it.
            set {
                _characterId = value;
                if (CharacterAnimationControl != null)
                    CharacterAnimationControl.SetCharacterId(_characterId);
            }
        }

        public float Happiness {
            get { return _happiness; }
            set {
                _happiness = value;
                this.RaisePropertyChanged("Happiness", PropertyChanged);
            }
        }

        public float PrevHappiness { get; set; }
        public int RemainCountdown { get; set; }

        public long CurrentHappinessRange { get; set; }

        /// <summary>
        /// Happiness scaled to a whole percentage, for example 0.456 becomes 46.
        /// </summary>
        public int HappinessInt { get { return Mathf.RoundToInt(Happiness * 100); } }
        public int PrevHappinessInt { get { return Mathf.RoundToInt(PrevHappiness * 100); } }
        public Character Character { get; set; }
        public CharacterState State { get; set; }
        public int PenaltyLevel { get; set; }
        public ICharacterAnimationControl CharacterAnimationControl { get; set; }

        RED.Service.ICharacterService _characterService = null;
        CharacterState _prevState;

        /// <summary>
        /// Must be called before the character enters Idle, Answered or ImpatientPenalty, because
        /// those enter handlers call the service.
        /// </summary>
        public void Init(RED.Service.ICharacterService characterService) {
            _characterService = characterService;
        }

        public string ToJson() {
            Dictionary<string, object> root = new Dictionary<string, object>();
            root.Add(CharacterTypeIdKey, CharacterTypeId);
            root.Add(CharacterIdKey, CharacterId);
            root.Add(HappinessKey, Happiness);
            root.Add(PrevHappinessKey, PrevHappiness);
            root.Add(RemainCountdownKey, RemainCountdown);
            root.Add(CurrentHappinessRangeKey, CurrentHappinessRange);
            root.Add(StateKey, (int)State);
            root.Add(PenaltyLevelKey, PenaltyLevel);

            return Json.Serialize(root);
        }

        /// <summary>
        /// State is assigned directly instead of through ChangeState, so no enter handler runs: no
        /// animation starts and the saved RemainCountdown is kept as loaded.
        /// </summary>
        public bool LoadJson(string json) {
            Dictionary<string, object> o = Json.Deserialize(json) as Dictionary<string, object>;
            if (o == null) {
                LogService.LogError(string.Format("UserMapCharacter deserialized fail, data is null"));
                return false;
            }

            foreach (var key in this.AllUserMapCharacterJsonKeys) {
                if (!o.ContainsKey(key)) {
                    LogService.LogError(string.Format("UserMapCharacter key missing: {0}", key));
                    return false;
                }
            }

            CharacterTypeId = int.Parse(o[CharacterTypeIdKey].ToString());
            CharacterId = int.Parse(o[CharacterIdKey].ToString());
            Happiness = float.Parse(o[HappinessKey].ToString());
            PrevHappiness = float.Parse(o[PrevHappinessKey].ToString());
            RemainCountdown = int.Parse(o[RemainCountdownKey].ToString());
            CurrentHappinessRange = long.Parse(o[CurrentHappinessRangeKey].ToString());
            State = (CharacterState)int.Parse(o[StateKey].ToString());
            PenaltyLevel = int.Parse(o[PenaltyLevelKey].ToString());

            return true;
        }

        /// <summary>
        /// Runs one tick and does nothing once the counter is 0, which keeps Dead, whose countdown
        /// is 0, from moving. Entering Impatient leaves the counter running. Example: with
        /// ImpatientRefreshTime 30 and ImpatientWarningTime 10, DecisionReady turns Impatient after
        /// 20 ticks, and 10 ticks later reaches 0 and goes to ImpatientPenalty.
        /// </summary>
        public void Countdown() {
            if (this.RemainCountdown > 0) {
                this.RemainCountdown--;
                if (this.State == CharacterState.DecisionReady && this.RemainCountdown <= Character.ImpatientWarningTime) {
                    ChangeState(CharacterState.Impatient);
                }

                // Checked after the warning step, so on the same tick a DecisionReady character
                // can become Impatient and then ImpatientPenalty.
                if (this.RemainCountdown == 0) {
                    switch (State) {
                        case CharacterState.Idle:
                            ChangeState(CharacterState.DecisionReady);
                            break;
                        case CharacterState.Answered:
                            ChangeState(CharacterState.Idle);
                            break;
                        case CharacterState.DecisionReady:
                        case CharacterState.Impatient:
                            ChangeState(CharacterState.ImpatientPenalty);
                            break;
                        case CharacterState.Dead:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the outgoing state for OnEnterDeadState, and sets State before the handlers run.
        /// Calls can nest: entering ImpatientPenalty itself calls ChangeState(Idle), so the outer
        /// call ends with the character in Idle.
        /// </summary>
        public void ChangeState(CharacterState newState) {
            _prevState = State;
            var oldState = State;
            this.State = newState;

            OnLeaveState(oldState);
            OnEnterState(State);
        }

        private void OnEnterState(CharacterState newState) {
            switch (newState) {
                case CharacterState.Idle:
                    OnEnterIdleState();
                    break;
                case CharacterState.DecisionReady:
                    OnEnterDecisionReadyState();
                    break;
                case CharacterState.Answered:
                    OnEnterAnsweredState();
                    break;
                case CharacterState.Dead:
                    OnEnterDeadState();
                    break;
                case CharacterState.ImpatientPenalty:
                    OnEnterImpatientPenaltyState();
                    break;
                case CharacterState.Impatient:
                    OnEnterImpatientState();
                    break;
            }
        }
        private void OnLeaveState(CharacterState oldState) {
            switch (oldState) {
                case CharacterState.Idle:
                    OnLeaveIdleState();
                    break;
                case CharacterState.DecisionReady:
                    OnLeaveDecisionReadyState();
                    break;
                case CharacterState.Answered:
                    OnLeaveAnsweredState();
                    break;
                case CharacterState.Dead:
                    OnLeaveDeadState();
                    break;
                case CharacterState.Impatient:
                    OnLeaveImpatientState();
                    break;
                case CharacterState.ImpatientPenalty:
                    OnLeaveAnsweredState();
                    break;
            }
        }

        #region Enter State
        /// <summary>
        /// Idle waits for a refresh time supplied by the service, then Countdown moves the
        /// character to DecisionReady.
        /// </summary>
        public void OnEnterIdleState() {
            this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Idle, true, null);
            RemainCountdown = _characterService.GetDecisionRefreshTime();
        }

        public void OnEnterDecisionReadyState() {
            this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.DecisionWaiting, true, null);
            // Gives the player ImpatientRefreshTime ticks to answer before the penalty.
            RemainCountdown = Character.ImpatientRefreshTime;
        }

        public void OnEnterAnsweredState() {
            this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Idle, true, null);
            // Covers a refresh time plus an impatience window; when it expires the character
            // returns to Idle, which starts a new refresh countdown.
            RemainCountdown = _characterService.GetDecisionRefreshTime() + Character.ImpatientRefreshTime;
        }

        /// <summary>
        /// The animation depends on the state left most recently: an angry one after
        /// ImpatientPenalty, a sad one otherwise.
        /// </summary>
        public void OnEnterDeadState() {
            if(_prevState == CharacterState.ImpatientPenalty)
            {
                this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.TooAngryToTalk, true, null);
            }
            else
            {
                this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.TooSadToTalk, true, null);
            }

            // A zero counter stops Countdown from ticking, so nothing leaves Dead through the
            // timer.
            RemainCountdown = 0;
        }

        /// <summary>
        /// The character never stays in this state. The one-shot angry animation starts, the
        /// character moves to Idle with a fresh refresh countdown, and only then is the service
        /// told. The service therefore sees the character already in Idle.
        /// </summary>
        public void OnEnterImpatientPenaltyState() {
            this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Angry, false, null);
            ChangeState(CharacterState.Idle);
            _characterService.OnImpatientPenaltyApplied(this);
        }

        public void OnEnterImpatientState() {
            this.CharacterAnimationControl.PlayAnimation(CharacterAnimationIndex.Impatient, true, null);
        }
        #endregion Enter State

        #region Leave State
        public void OnLeaveIdleState() {
        }
        public void OnLeaveDecisionReadyState() {
        }
        public void OnLeaveAnsweredState() {
        }
        public void OnLeaveDeadState() {
        }
        public void OnLeaveImpatientState() {
        }
        #endregion Leave State

        /// <summary>
        /// True in both states that wait for an answer.
        /// </summary>
        public bool CanStartDecision()
        {
            return this.State == CharacterState.Impatient || this.State == CharacterState.DecisionReady;
        }
    }
}

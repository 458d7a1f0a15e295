/*
 * Defines the character animation and state enums and the interfaces for playing animations,
 * describing a selection, reading owned character data and tracking live status.
 * ICharacterSelected and ICharacterStatus extend INotifyPropertyChanged, so observers can
 * subscribe to their PropertyChanged event. ICharacterAnimationControl plays an animation given a
 * loop flag and a completion Action.
 */
using System;
using UnityEngine;
using System.ComponentModel;

namespace RED.Models
{
    /// <summary>
    /// No values are given explicitly, so Idle is 0 and default(CharacterAnimationIndex) reads as
    /// Idle.
    /// </summary>
    public enum CharacterAnimationIndex
    {
        Idle,
        Angry,
        DecisionWaiting,
        Happy,
        Impatient,
        Pitching,
        Sad,
        TooAngryToTalk,
        TooSadToTalk,
        Thinking
    }

    /// <summary>
    /// None occupies 0, so an unset field reads None rather than Idle, which is 1.
    /// </summary>
    public enum CharacterState
    {
        None,
        Idle,
        DecisionReady,
        Answered,
        Dead,
        ImpatientPenalty,
        Impatient
    }

    public interface ICharacterAnimationControl
    {
        void SetCharacterId(int characterId);
        int CharacterId { get; }
        void PlayAnimation(CharacterAnimationIndex animIndex, bool loop, Action cb);
    }

    public interface ICharacterSelected : INotifyPropertyChanged
    {
        int CharacterId { get; }
        CharacterAnimationIndex AnimIndex { get; }

        bool Loop { get; }
        /// <summary>
        /// Together with AnimIndex and Loop, this matches the three arguments of PlayAnimation.
        /// </summary>
        Action CB { get; }

        bool TriggerAnimation { get; }
    }

    public interface ICharacterData
    {
        int CharacterId { get; }
        bool IsOwned { get; }
        bool IsSelected { get; }
        int CharacterType { get; }
        string CollectionIconName { get; }
        int NumOfStar { get; }
        int GemDirectBuy { get; }
        CollectionType CollectionType { get; }

        void SetNew(bool isNew);
        bool IsNew();
    }

    public interface ICharacterStatus : INotifyPropertyChanged
    {
        int CharacterTypeId { get; set; }
        int CharacterId { get; set; }
        float Happiness { get; set; }
        /// <summary>
        /// Read-only int companion to the settable float Happiness; PrevHappinessInt pairs with
        /// PrevHappiness the same way.
        /// </summary>
        int HappinessInt { get; }
        float PrevHappiness { get; set; }
        int PrevHappinessInt { get; }
        int RemainCountdown { get; set; }
        CharacterState State
        {
            get;
        }

        bool CanStartDecision();
        long CurrentHappinessRange { get; set; }
    }
}

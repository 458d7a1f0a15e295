/*
 * Declares character services: three selection objects (citizen, scientist and capitalist) plus
 * decision cooldowns and timing. It also declares animation calls keyed by int character type and
 * data lookup by character id.
 */
using System.Collections.Generic;
using RED.Models;

namespace RED.Service
{
    public interface ICharacterService
    {
        RED.Models.ICharacterSelected CitizenSelected { get; }
        RED.Models.ICharacterSelected ScientistSelected { get; }
        RED.Models.ICharacterSelected CapitalistSelected { get; }

        int GetDecisionRefreshTime();
        void UpdateCharacterCooldowns();
        /// <summary>
        /// Takes a UserMapCharacter rather than an int, unlike the animation calls that follow.
        /// </summary>
        void OnImpatientPenaltyApplied(RED.Models.UserMapCharacter userCharacterState);
        void CharacterDecisionShowing(int characterType);
        void CharacterPlayHappyAnimation(int characterType);
        void CharacterPlaySadAnimation(int characterType);
        void CharacterPlayThinkingAnimation(int characterType);
        void CharacterPlayTooSadToTalkAnimation(int characterType);
        void AddPostBuildCooldown();
        RED.Models.ICharacterData GetCharacterData(int characterId);
        List<int> GetCharacterIdsByCharacterType(int characterType);
        bool AnyCharactersNearDecisionState();
        void RevertCharactersToIdle();
    }
}

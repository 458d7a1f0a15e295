/*
 * Declares a gacha draw and a cheat variant with an identical signature. Each returns a bool and
 * reports its outcome through out parameters.
 */
using System.ComponentModel;
using UnityEngine;

namespace RED.Service
{
    public interface IGachaService
    {
        /// <summary>
        /// Because these are out parameters, type, id and the duplicate details are assigned on
        /// every normal return, even when the result is false.
        /// </summary>
        bool Gacha(
            bool free
            , out Category type
            , out int id
            , out bool dup
            , out int dupReward
            , out Currency dupCurrency);

        bool CheatGachaWithSequence(
            bool free
            , out Category type
            , out int id
            , out bool dup
            , out int dupReward
            , out Currency dupCurrency);
        void CheatLoadGachaSequence();

    }
}

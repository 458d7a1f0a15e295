/*
 * Three plain holders: a structure the user could build together with its treasury cost and
 * rarity, a set of language codes, and a change in build count with its new population range and
 * build tier.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace RED.Models
{
    public class UserBuildCandidate
    {
        public UserBuildCandidate()
        {

        }

        public UserMapStructure UserMapStructure { get; set; }
        public long TreasuryCost { get; set; }

        /// <summary>
        /// Zero when the candidate has no map structure or that map structure has no linked
        /// Structure.
        /// </summary>
        public int StructureId
        {
            get
            {
                if (UserMapStructure != null && UserMapStructure.Structure != null)
                {
                    return UserMapStructure.Structure.StructureId;
                }
                return 0;
            }
        }

        public string Rarity { get; set; }
    }

    public class Translation
    {
        public const string ENG = "ENG";
        public const string ZH = "ZH";
        public const string CH = "CH";
    }

    public class MapBuildCountChange
    {
        public MapBuildCountChange()
        {

        }

        public int BuildCountChange
        {
            get;
            set;
        }

        public long NewPopulationRange
        {
            get;
            set;
        }

        public int BuildTier
        {
            get;
            set;
        }
    }
}

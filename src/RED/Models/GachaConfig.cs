/*
 * Maps one row of gacha_config, an entry with a reward type, a rank, a chance, a duplicate reward
 * and a requirement text, and reads those texts through helpers. The Is methods compare Type with
 * the Character, Decoration and Structure constants, NumOfStar turns the rank into stars, and the
 * two flags test the requirement.
 */
using SQLite4Unity3d;
using System;

namespace RED.Models
{
	using Melsatra.Data;

    [Table("gacha_config")]
    public class GachaConfig : IDataAccessObject
    {

        #region Table
        [Column("gacha_config_id"),AutoIncrement, PrimaryKey]
        public int GachaConfigId { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("rank")]
        public string Rank { get; set; }

        [Column("chance")]
        public float Chance { get; set; }

        [Column("duplicate_reward_type")]
        public string DuplicateRewardType { get; set; }

        [Column("duplicate_reward_amount")]
        public int DuplicateRewardAmount { get; set; }

        [Column("requirement")]
        public string Requirement { get; set; }

        #endregion

        #region Constante

        /// <summary>
        /// Type must equal one of these texts exactly, because string == is an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public const string Character = "Character";
        public const string Decoration = "Decoration";
        public const string Structure = "Structure";

        private const string Legendary = "Legendary";
        private const string Epic = "Epic";
        private const string Common = "Common";

        public const string Video = "Video";
        public const string Gem = "Gem";

        #endregion

        public bool IsCharacter()
        {
            return Type == Character;
        }

        public bool IsDecoration()
        {
            return Type == Decoration;
        }

        public bool IsStructure()
        {
            return Type == Structure;
        }

        #region Member

        private int _numOfStar = 0;

        #endregion

        /// <summary>
        /// Cached with 0 as the not-yet-computed mark: Legendary gives 3, Epic 2, and Common or any
        /// other rank 1. Example: an Epic rank computes 2 on the first read and returns the stored
        /// 2 afterwards.
        /// </summary>
        public int NumOfStar
        {
            get
            {
                if (_numOfStar == 0)
                {
                    if (Rank == Legendary)
                    {
                        _numOfStar = 3;
                    }
                    else if (Rank == Epic)
                    {
                        _numOfStar = 2;
                    }
                    else
                    {
                        _numOfStar = 1;
                    }
                }
                return _numOfStar;
            }
        }

        /// <summary>
        /// A requirement that is neither Video nor Gem leaves both flags false.
        /// </summary>
        public bool IsVideoGacha
        {
            get
            {
                return Requirement == Video;
            }
        }

        public bool IsGemGacha
        {
            get
            {
                return Requirement == Gem;
            }
        }

    }
}

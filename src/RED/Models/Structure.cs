/*
 * Describes one buildable structure loaded from the structure table and derives display and game
 * values from its raw columns. Sprite names are formatted from ImageId on every read, while the
 * collection icon name is built from StructureId instead. Rarity, a string compared with
 * StructureRarity constants, drives both RarityInt and the cached NumOfStar, and IsEcoFriendly
 * picks the CollectionType. Properties marked Ignore are computed and not mapped to columns.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("structure")]
    public class Structure : Melsatra.Data.IDataAccessObject, IStructureSpriteInfo
    {
        /// <summary>
        /// Zero means not yet computed; NumOfStar always stores 1, 2 or 3, so it is filled once per
        /// instance and a later change to Rarity is not seen.
        /// </summary>
        private int _numOfStar = 0;
        /// <summary>
        /// Cache for CollectionIconName, filled on first read and reused after that.
        /// </summary>
        private string _collectionIconName;

        [Column("structure_id"), PrimaryKey]
        public int StructureId { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        [Column("is_eco_friendly")]
        public bool IsEcoFriendly { get; set; }

        [Column("rarity")]
        public string Rarity { get; set; }

        [Column("base_structure_value")]
        public int BaseStructureValue { get; set; }

        [Column("additional_structure_value")]
        public int AdditionalStructureValue { get; set; }

        [Column("base_carbon")]
        public int BaseCarbon { get; set; }

        [Column("additional_carbon")]
        public int AdditionalCarbon { get; set; }

        [Column("carbon_release_period")]
        public int CarbonReleasePeriod { get; set; }

        [Column("build_block_cap")]
        public int BuildBlockCap { get; set; }

        [Column("structure_count_cap")]
        public int StructureCountCap { get; set; }

        [Column("requirement_type")]
        public string RequirementType { get; set; }

        [Column("requirement_amount")]
        public int RequirementAmount { get; set; }

        [Column("pattern_type")]
        public int PatternType { get; set; }

        [Column("build_block_variance")]
        public int BuildBlockVariance { get; set; }

        [Column("structure_name")]
        public string StructureName { get; set; }

        [Column("population_bonus")]
        public long PopulationBonus { get; set; }

        [Column("image_id")]
        public int ImageId { get; set; }

        [Column("gem_direct_buy")]
        public int GemDirectBuy { get; set; }

        [Column("earn_treasury_amount")]
        public long EarnTreasuryAmount { get; set; }

        [Column("earn_treasury_period")]
        public int EarnTreasuryPeriod { get; set; }

        [Column("default")]
        public bool Default { get; set; }

        [Column("gacha")]
        public bool Gacha { get; set; }

        [Column("platform")]
        public string Platform { get; set; }

        [Ignore]
        public int RarityInt
        {
            get
            {
                // Common, Epic and Legendary map to 1, 2 and 3; a null or unmatched Rarity gives
                // 0, whereas NumOfStar treats the same input as one star.
                switch (Rarity)
                {
                    case StructureRarity.Common:
                        return 1;
                    case StructureRarity.Epic:
                        return 2;
                    case StructureRarity.Legendary:
                        return 3;
                    default:
                        return 0;
                }
            }
        }

        [Ignore]
        public string TopImage
        {
            get
            {
                // Recomputed on every read; ImageId 12 gives "structure_12_top", and the other
                // image properties follow this pattern with their own suffix.
                return string.Format("structure_{0}_top", ImageId);
            }
        }

        [Ignore]
        public string MidImage1
        {
            get
            {
                return string.Format("structure_{0}_mid_1", ImageId);
            }
        }

        [Ignore]
        public string MidImage2
        {
            get
            {
                return string.Format("structure_{0}_mid_2", ImageId);
            }
        }

        [Ignore]
        public string MidWhiteImage1
        {
            get
            {
                // The white variants put "_white" after the mid index, so ImageId 12 gives
                // "structure_12_mid_1_white".
                return string.Format("structure_{0}_mid_1_white", ImageId);
            }
        }

        [Ignore]
        public string MidWhiteImage2
        {
            get
            {
                return string.Format("structure_{0}_mid_2_white", ImageId);
            }
        }

        [Ignore]
        public string BottomImage
        {
            get
            {
                return string.Format("structure_{0}_bottom", ImageId);
            }
        }

        [Ignore]
        public string ShadowImage
        {
            get
            {
                return string.Format("structure_{0}_bottom_shadow", ImageId);
            }
        }

        public int NumOfStar
        {
            get
            {
                // The first read fills the cache: Epic gives 2, Legendary 3, and Common or any
                // other value, including null, gives 1.
                if(_numOfStar == 0)
                {
                    if(Rarity == StructureRarity.Epic)
                    {
                        _numOfStar = 2;
                    } else if (Rarity == StructureRarity.Legendary)
                    {
                        _numOfStar = 3;
                    } else
                    {
                        _numOfStar = 1;
                    }
                }
                return _numOfStar;
            }
        }

        public string CollectionIconName
        {
            get
            {
                // Uses StructureId where Thumbnail uses ImageId, so StructureId 5 with ImageId 9
                // gives structure_5_thumbnail here and structure_9_thumbnail from Thumbnail.
                if(string.IsNullOrEmpty(_collectionIconName))
                {
                    _collectionIconName = string.Format("structure_{0}_thumbnail", StructureId);
                }
                return _collectionIconName;
            }
        }

        [Ignore]
        public string Thumbnail
        {
            get
            {
                return string.Format("structure_{0}_thumbnail", ImageId);
            }
        }

        public CollectionType CollectionType
        {
            get
            {
                // Only two outcomes: eco-friendly structures are EcoBuilding and every other
                // structure is NonEcoBuilding.
                if(IsEcoFriendly)
                {
                    return CollectionType.EcoBuilding;
                }
                return CollectionType.NonEcoBuilding;
            }
        }
        public int MaxBlock { 
            get 
            {
                // Adds the variance to the cap, so BuildBlockCap 4 and BuildBlockVariance 2 give
                // 6; a negative variance lowers the result.
                return BuildBlockCap + BuildBlockVariance;
            }
        }
    }
}

/*
 * Maps a user_structure row, holding the owned and selected flags for one structure id, and passes
 * through values from the linked Structure. When no Structure is linked, the pass-through
 * properties return defaults. The "new" badge is kept in PlayerPrefs under a key built from the
 * structure id, not in the database.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace RED.Models
{
    [Table("user_structure")]
    public class UserStructure : IDataAccessObject, IStructureData, IUnlockable
    {
        private string _newKey;
        /// <summary>
        /// Not a column; it must be assigned after loading, or every value below returns its
        /// default (0, empty, EcoBuilding, false).
        /// </summary>
        public Structure Structure;

        [Column("structure_id")]
        [PrimaryKey]
        public int StructureId { get; set; }
        [Column("is_owned")]
        public bool IsOwned { get; set; }
        [Column("is_selected")]
        public bool IsSelected { get; set; }

        public UnlockableType Type => UnlockableType.Structure;
        public int NumOfStar => Structure != null ? Structure.NumOfStar : 0;
        public string CollectionIconName => Structure != null ? Structure.CollectionIconName : string.Empty;
        public int GemDirectBuy => Structure != null ? Structure.GemDirectBuy : 0;
        public CollectionType CollectionType => Structure != null ? Structure.CollectionType : CollectionType.EcoBuilding;
        public int MaxBlock => Structure != null ? Structure.MaxBlock : 0;
        /// <summary>
        /// The explicit cast narrows the earned amount to int.
        /// </summary>
        public int EarnTreasuryAmount => Structure != null ? (int)Structure.EarnTreasuryAmount : 0;
        public int EarnTreasuryPeriod => Structure != null ? Structure.EarnTreasuryPeriod : 0;
        public int AdditionalCarbon => Structure != null ? Structure.AdditionalCarbon : 0;
        public int CarbonReleasePeriod => Structure != null ? Structure.CarbonReleasePeriod : 0;
        /// <summary>
        /// True for structures outside the gacha pool; false when no Structure is linked.
        /// </summary>
        public bool IsLimited => Structure != null ? !Structure.Gacha : false;

        /// <summary>
        /// Built once and cached, so a later change to StructureId does not change the key.
        /// </summary>
        private string NewKey
        {
            get
            {
                if (_newKey == null)
                {
                    _newKey = CommonString.GetNewKey("structure", StructureId);
                }

                return _newKey;
            }
        }

        /// <summary>
        /// True stores the key with value 1 and false deletes it; IsNew tests only whether the key
        /// exists.
        /// </summary>
        public void SetNew(bool isNew)
        {
            if (isNew)
            {
                PlayerPrefs.SetInt(NewKey, 1);
            }
            else
            {
                RemoveNew();
            }
        }

        public bool IsNew()
        {
            return PlayerPrefs.HasKey(NewKey);
        }

        private void RemoveNew()
        {
            if (IsNew())
            {
                PlayerPrefs.DeleteKey(NewKey);
            }
        }
    }

    public class StructureRarity
    {
        public const string Common                  = "Common";
        public const string Epic                    = "Epic";
        public const string Legendary               = "Legendary";
    }
}

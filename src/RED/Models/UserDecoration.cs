/*
 * Maps a user_decoration row, holding the owned and selected flags for one decoration id, and
 * passes through values from the linked Decoration. When no Decoration is linked, the pass-through
 * properties return defaults. The "new" badge is kept outside the database, in PlayerPrefs, under
 * a key built from the decoration id.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using System;
using UnityEngine;

namespace RED.Models
{
    [Table("user_decoration")]
    public class UserDecoration : IDataAccessObject, IDecorationData, IUnlockable
    {
        private string _newKey;
        /// <summary>
        /// Not a column; it must be assigned after loading, or every value below returns its
        /// default (0, empty, Pet, Empty, false).
        /// </summary>
        public Decoration Decoration;

        [Column("decoration_id")]
        [PrimaryKey]
        public int DecorationId { get; set; }
        [Column("is_owned")]
        public bool IsOwned { get; set; }
        [Column("is_selected")]
        public bool IsSelected { get; set; }

        public UnlockableType Type => UnlockableType.Decoration;
        public int NumOfStar => Decoration != null ? Decoration.NumOfStar : 0;
        public string CollectionIconName => Decoration != null ? Decoration.CollectionIconName : string.Empty;
        public string CollectionBigIconName => Decoration != null ? Decoration.CollectionBigIconName : string.Empty;
        public int DecorationType => Decoration != null ? Decoration.DecorationType : 0;
        public int GemDirectBuy => Decoration != null ? Decoration.GemDirectBuy : 0;
        public CollectionType CollectionType => Decoration != null ? Decoration.CollectionType : CollectionType.Pet;
        /// <summary>
        /// The explicit cast narrows the release amount to int; Treasury does the same.
        /// </summary>
        public int Carbon => Decoration != null ? (int)Decoration.CarbonReleaseAmount : 0;
        public int CarbonReleasePeriod => Decoration != null ? Decoration.CarbonReleasePeriod : 0;
        public int Treasury => Decoration != null ? (int)Decoration.TreasuryReleaseAmount : 0;
        public int TreasuryReleasePeriod => Decoration != null ? Decoration.TreasuryReleasePeriod : 0;
        public bool HasActiveEffect => ActiveEffect != DecorationEffectType.Empty;
        public DecorationEffectType ActiveEffect => Decoration != null ? Decoration.ActiveEffectType : DecorationEffectType.Empty;
        /// <summary>
        /// True for decorations outside the gacha pool; false when no Decoration is linked.
        /// </summary>
        public bool IsLimited => Decoration != null ? !Decoration.Gacha : false;

        /// <summary>
        /// Built on first use and cached, so changing DecorationId afterwards leaves the old key in
        /// place.
        /// </summary>
        private string NewKey
        {
            get
            {
                if (_newKey == null)
                {
                    _newKey = CommonString.GetNewKey("decoration", DecorationId);
                }

                return _newKey;
            }
        }

        /// <summary>
        /// True stores the key with value 1 and false deletes it; IsNew checks only whether the key
        /// exists, not its value.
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

    /// <summary>
    /// Int codes compared against DecorationType.
    /// </summary>
    public class DecorationTypeValue
    {
        public const int Pet = 1;
        public const int DecoPiece = 2;
        public const int Floor = 3;

    }

    public class DecorationRarity
    {
        public const string Common = "Common";
        public const string Epic = "Epic";
        public const string Legendary = "Legendary";
    }
}

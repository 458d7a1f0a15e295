/*
 * Holds a player's ownership and selection of one character in user_character and exposes the
 * linked Character's display values, with fallbacks while Character is unset. A "new" marker lives
 * outside the database in Unity PlayerPrefs under a per-character key, and IsNew depends only on
 * whether that key exists, not on its stored value.
 */
using SQLite4Unity3d;
using UnityEngine;

namespace RED.Models
{
    [Table("user_character")]
    public class UserCharacter : Melsatra.Data.IDataAccessObject, ICharacterData, IUnlockable
    {
        [Column("character_id"), PrimaryKey]
        public int CharacterId { get; set; }

        [Column("is_owned")]
        public bool IsOwned { get; set; }

        [Column("is_selected")]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Not a column; until it is assigned, the forwarding properties below return 0, an empty
        /// string or CollectionType.Capitalist.
        /// </summary>
        public Character Character;

        string _newKey = null;

        public UnlockableType Type
        {
            get
            {
                return UnlockableType.Character;
            }
        }

        public int CharacterType
        {
            get
            {
                return Character != null ? Character.CharacterTypeId : 0;
            }
        }

        public string CollectionIconName
        {
            get
            {
                return Character != null ? Character.CollectionIconName : string.Empty;
            }
        }

        public int NumOfStar
        {
            get
            {
                return Character != null ? Character.NumOfStar : 0;
            }
        }

        public int GemDirectBuy
        {
            get
            {
                return Character != null ? Character.GemDirectBuy : 0;
            }
        }

        public CollectionType CollectionType
        {
            get
            {
                return Character != null ? Character.CollectionType : CollectionType.Capitalist;
            }
        }

        string NewKey
        {
            get
            {
                // Built once per instance from CharacterId, so CharacterId must be set before the
                // first use; changing the id later keeps the old key.
                if(_newKey == null)
                {
                    _newKey = CommonString.GetNewKey("character", CharacterId);
                }

                return _newKey;
            }
        }

        public void SetNew(bool isNew)
        {
            if (isNew)
            {
                // Stores 1, but IsNew checks only that the key is present.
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

        void RemoveNew()
        {
            // Deletes only when the key exists, so SetNew(false) on a character that is not marked
            // does nothing.
            if (IsNew())
            {
                PlayerPrefs.DeleteKey(NewKey);
            }
        }
    }
}

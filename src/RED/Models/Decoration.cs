/*
 * Maps the decoration table and turns the type, rarity and active text columns into a
 * DecorationTypeValue, a collection category, a star count and a DecorationEffectType. Each
 * derived value is computed on first read and cached in a private field, with 0 or Empty meaning
 * not yet computed. Icon names are built from the decoration id.
 */
using UnityEngine;
using SQLite4Unity3d;

namespace RED.Models
{
	using Melsatra.Data;

	public enum DecorationEffectType
	{
		Empty,
		Carbon,
		Treasury,
	}

	[Table("decoration")]
	public class Decoration : IDataAccessObject
	{
		#region Getters and Setters table

		/// <summary>
		/// Type must equal one of these texts exactly, case included, for DecorationType to map it.
		/// </summary>
		public const string TypePet = "Pet";
		public const string TypeDecoPiece = "DecoPiece";
		public const string TypeFloor = "Floor";

		private int _decorationType = 0;
		private int _numOfStar = 0;
		private string _collectionIconName = null;
		private string _collectionBigIconName = null;

		#region table desing
		[Column("decoration_id"), PrimaryKey]
		public int DecorationId { get; set; }
		[Column("decoration_name")]
		public int Name { get; set; }
		[Column("sequence")]
		public int Sequence { get; set; }
		[Column("type")]
		public string Type { get; set; }
		[Column("rarity")]
		public string Rarity { get; set; }
		[Column("theme_id")]
		public int ThemeId { get; set; }
		[Column("default")]
		public bool Default { get; set; }
		[Column("gem_direct_buy")]
		public int GemDirectBuy { get; set; }
		[Column("carbon_release_amount")]
		public long CarbonReleaseAmount { get; set; }
		[Column("carbon_release_period")]
		public int CarbonReleasePeriod { get; set; }
		[Column("treasury_release_amount")]
		public long TreasuryReleaseAmount { get; set; }
		[Column("treasury_release_period")]
		public int TreasuryReleasePeriod { get; set; }

		[Column("active")]
		public string Active { get; set; }

		[Column("gacha")]
		public bool Gacha { get; set; }
        
        [Column("platform")]
        public string Platform { get; set; }
		#endregion

		#endregion

		#region Other getters and setters 

		/// <summary>
		/// When Type matches none of the three, the field stays 0, 0 is returned and the
		/// comparisons run again on the next read.
		/// </summary>
		public int DecorationType
		{
			get
			{
				if (_decorationType == 0)
				{
					if (Type == TypePet)
					{
						_decorationType = DecorationTypeValue.Pet;
					}
					else if (Type == TypeDecoPiece)
					{
						_decorationType = DecorationTypeValue.DecoPiece;
					}
					else if (Type == TypeFloor)
					{
						_decorationType = DecorationTypeValue.Floor;
					}
				}
				return _decorationType;
			}
		}

		/// <summary>
		/// Any type that is neither Pet nor DecoPiece, including an unmapped one, is reported as
		/// Floor.
		/// </summary>
		public CollectionType CollectionType
		{
			get
			{
				if (DecorationType == DecorationTypeValue.Pet)
				{
					return CollectionType.Pet;
				}
				else if (DecorationType == DecorationTypeValue.DecoPiece)
				{
					return CollectionType.DecoPiece;
				}
				return CollectionType.Floor;

			}
		}

		/// <summary>
		/// Uses DecorationRarity, not CharacterRarity: Epic gives 2, Legendary 3, anything else 1.
		/// Every branch stores a nonzero value, so the rarity is read only once.
		/// </summary>
		public int NumOfStar
		{
			get
			{
				if (_numOfStar == 0)
				{
					if (Rarity == DecorationRarity.Epic)
					{
						_numOfStar = 2;
					}
					else if (Rarity == DecorationRarity.Legendary)
					{
						_numOfStar = 3;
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
		/// For DecorationId 12 this yields decorations_12_thumbnail, and CollectionBigIconName
		/// yields decorations_12_thumbnail_big.
		/// </summary>
		public string CollectionIconName 
		{
			get
			{
				if (string.IsNullOrEmpty(_collectionIconName))
				{
					_collectionIconName = string.Format("decorations_{0}_thumbnail", DecorationId);
				}
				return _collectionIconName;
			}
		}

		public string CollectionBigIconName 
		{
			get
			{
				if (string.IsNullOrEmpty(_collectionBigIconName))
				{
					_collectionBigIconName = string.Format("decorations_{0}_thumbnail_big", DecorationId);
				}
				return _collectionBigIconName;
			}
		}

		private const string Carbon = "Carbon";
		private const string Treasury = "Treasury";

		private DecorationEffectType _activeEffectTye;
		/// <summary>
		/// Empty is both the result for unknown Active text and the not-yet-computed mark, so such
		/// rows repeat the comparisons on every read, while Carbon and Treasury results are cached.
		/// </summary>
		public DecorationEffectType ActiveEffectType
		{
			get
			{
				if (_activeEffectTye == DecorationEffectType.Empty)
				{
					if (Active == Carbon)
					{
						_activeEffectTye = DecorationEffectType.Carbon;
					}
					else if (Active == Treasury)
					{
						_activeEffectTye = DecorationEffectType.Treasury;
					}
					else
					{
						_activeEffectTye = DecorationEffectType.Empty;
					}
				}
				return _activeEffectTye;
			}
		}

		#endregion
	}
}

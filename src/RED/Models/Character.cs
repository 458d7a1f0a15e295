/*
 * Maps the character table and derives display data from each row: a star count from the rarity
 * text, an icon name from the id and a collection category from the character type id. The star
 * count and icon name are cached in fields on first read.
 */
using UnityEngine;
using SQLite4Unity3d;

namespace RED.Models
{
	using Melsatra.Data;

	[Table("character")]
	public class Character : IDataAccessObject
	{

		#region Member

		private int _numOfStar = 0;
		private string _collectionIconName = null;

		#endregion

		#region Getter/Setter table

		[Column("character_id"), PrimaryKey]
		public int CharacterId { get; set; }
		[Column("sequence")]
		public int Sequence { get; set; }
		[Column("name")]
		public string Name { get; set; }
		[Column("rarity")]
		public string Rarity { get; set; }
		[Column("character_type_id")]
		public int CharacterTypeId { get; set; }
		[Column("decision_affect_multiplier")]
		public float DecisionAffectMultiplier { get; set; }
		/// <summary>
		/// The property names differ from their column names, so raw SQL must use reqirement_type
		/// and requirement_amount.
		/// </summary>
		[Column("reqirement_type")]
		public string RequirementType { get; set; }
		[Column("requirement_amount")]
		public int ReqirementAmount { get; set; }
		[Column("impatient_warning_time")]
		public int ImpatientWarningTime { get; set; }
		[Column("impatient_refresh_time")]
		public int ImpatientRefreshTime { get; set; }
		[Column("impatient_happiness_reduction")]
		public float ImpatientHappinessReduction { get; set;}
        [Column("gem_direct_buy")]
        public int GemDirectBuy { get; set; }
        [Column("default")]
        public bool Default { get; set; }
        #endregion

        #region Other getter/setter

        /// <summary>
        /// 0 marks a value not yet computed, and every branch stores 1 to 3, so the rarity is read
        /// once and later Rarity changes are not reflected. Rare gives 2, Legendary 3, and Common
        /// or any other text 1.
        /// </summary>
        public int NumOfStar 
		{
			get
			{
				if(_numOfStar == 0)
				{
					if(Rarity == CharacterRarity.Rare)
					{
						_numOfStar = 2;
					}
					else if (Rarity == CharacterRarity.Legendary)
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
		/// For CharacterId 7 this yields character_7_avatar, cached after the first read.
		/// </summary>
		public string CollectionIconName 
		{
			get
			{
				if (string.IsNullOrEmpty(_collectionIconName))
				{
					_collectionIconName = string.Format("character_{0}_avatar", CharacterId);
				}
				return _collectionIconName;
			}
		}

		/// <summary>
		/// Ids other than the three CharacterType constants fall back to Capitalist.
		/// </summary>
		public CollectionType CollectionType
		{
			get
			{
				switch(CharacterTypeId)
				{
					case CharacterType.ScientistId:
						return CollectionType.Scientist;
					case CharacterType.CapitalistId:
						return CollectionType.Capitalist;
					case CharacterType.CitizenId:
						return CollectionType.Citizen;
				}
				return CollectionType.Capitalist;
			}
		}


		#endregion

	}
}

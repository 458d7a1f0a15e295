/*
 * Maps the character_type table and fixes the ids of the three advisers as constants, with alias
 * names and an enum carrying the same values.
 */
using SQLite4Unity3d;
using UnityEngine;

namespace RED.Models
{
	using Melsatra.Data;

	[Table("character_type")]
	public class CharacterType : IDataAccessObject
	{

		#region Table

		[Column("character_type_id"), PrimaryKey]
		public int CharacterTypeId { get; set; }
		[Column("name")]
		public string Name { get; set; }

		#endregion

		#region Static

		public const int ScientistId = 1;
		public const int CapitalistId = 2;
		public const int CitizenId = 3;

		/// <summary>
		/// The same advisers by their field: environment, economy and public support.
		/// </summary>
		public const int Environmentalist = ScientistId;
		public const int Businessman = CapitalistId;
		public const int Activist = CitizenId;

		/// <summary>
		/// Each member is pinned to its id constant, so casting between Type and a CharacterTypeId
		/// int keeps the value; for example, (int)Type.Citizen is 3.
		/// </summary>
		public enum Type
		{
			Scientist = ScientistId,
			Capitalist = CapitalistId,
			Citizen = CitizenId
		}
		#endregion
	}
}

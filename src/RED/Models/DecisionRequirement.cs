/*
 * Maps one row of decision_requirement, which gives a requirement type and an int value within a
 * group.
 */
using SQLite4Unity3d;

namespace RED.Models
{
    using Melsatra.Data;

    [Table("decision_requirement")]
    public class DecisionRequirement : IDataAccessObject
    {
        #region Getters and Setters
        /// <summary>
        /// SQLite assigns this key, so a group can hold several requirement rows.
        /// </summary>
        [Column("decision_requirement_id"), AutoIncrement, PrimaryKey]
        public int DecisionRequirementId { get; set; }

        [Column("group_id")]
        public int GroupId { get; set; }

        [Column("requirement_type")]
        public string RequirementType { get; set; }

        [Column("requirement_value")]
        public int RequirementValue { get; set; }

		#endregion

	}

}

/*
 * Tracks a player's progress on one achievement, stored in user_achievement and keyed by the
 * achievement detail id. The Achievement field is not a column and must be set before AddAmount,
 * SetFinish or Percent is used, since each reads its Amount as the target.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace RED.Models
{
    [Table("user_achievement")]
    public class UserAchievement : Melsatra.Data.IDataAccessObject
    {
        [Column("achievement_detail_id"), PrimaryKey]
        public int AchievementDetailId { get; set; }

        [Column("amount")]
        public long Amount { get; set; }

        [Column("finish")]
        public bool Finish { get; set; }

        [Column("claimed")]
        public bool Claimed { get; set; }

        public Achievement Achievement;

        public void AddAmount(long amount, bool save = true)
        {
            // Once finished, further amounts are ignored; otherwise reaching or passing the target
            // finishes and caps progress, so with target 10, Amount 8 and AddAmount(5) the stored
            // Amount is 10 and Finish is true.
            if(!Finish)
            {
                Amount += amount;

                if (Amount >= Achievement.Amount)
                {
                    SetFinish(save);
                } else if (save)
                {
                    this.Save();
                }
            }
        }

        public void SetFinish(bool save = true)
        {
            Finish = true;
            // Progress is pinned to exactly the target before the row is saved.
            Amount = Achievement.Amount;
            this.Save();
        }

        public float Percent
        {
            get
            {
                // Float division, so target 10 and Amount 4 give 40; a zero target yields infinity
                // or NaN rather than throwing.
                return (Amount * 100f) / Achievement.Amount;
            }
        }
    }
}

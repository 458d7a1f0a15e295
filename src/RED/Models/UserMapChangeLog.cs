/*
 * Records one change to the map: its kind, an amount, and a snapshot of the affected object's
 * position, type, id and level, copied when the record is built. IsUIUpdated starts false.
 */
namespace RED.Models
{
    public class UserMapChangeLog
    {
        public UserMapChangeLog(UserMapChangeType changeType, UserMapObject result, int amount = 0)
        {
            this.ChangeType = changeType;

            // With a null result, position, type, id and level keep their default values, so only
            // ChangeType and Amount carry data.
            if(result != null)
            {
                this.X = result.X;
                this.Y = result.Y;
                this.ObjectType = result.ObjectType;
                this.ObjectId = result.ObjectId;
                this.ObjectLevel = result.ObjectLevel;
            }
            this.Amount = amount;
            this.IsUIUpdated = false;
        }

        public int UserMapChangeLogId { get; set; }
        public UserMapChangeType ChangeType { get; set; }
        public MapObjectType ObjectType { get; set; }
        public int ObjectId { get; set; }
        public int ObjectLevel { get; set; }
        public int Amount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool IsUIUpdated { get; set; }
    }

}

/*
 * Tracks one placed decoration and the cooldown between its releases. InitDecoration binds the
 * Decoration data and starts the cooldown, and UpdateCountdown is ticked to report when a release
 * is due. The release amounts fall back to 1 when no Decoration is bound.
 */
namespace RED.Models
{
    public class UserMapDecoration
    {
        public const int DEFAULT_COOLDOWN = 10;

        public UserMapDecoration(){}

        public int DecorationId { get; set; }
        public int RemainCooldownTime { get; set; }
        public Decoration Decoration { get; set; }

        public void InitDecoration(Decoration decoration)
        {
            this.Decoration = decoration;
            if(this.Decoration != null)
            {
                this.DecorationId = this.Decoration.DecorationId;
            }
            ResetCooldown();
        }

        public void ResetCooldown()
        {
            if (this.Decoration != null)
            {
                switch (this.Decoration.Type)
                {
                    case Decoration.TypeDecoPiece:
                    case Decoration.TypePet:
                        // Uses the treasury period when it is positive, otherwise the carbon
                        // period. Other decoration types leave the remaining time as it was.
                        this.RemainCooldownTime = this.Decoration.TreasuryReleasePeriod > 0 ? this.Decoration.TreasuryReleasePeriod : this.Decoration.CarbonReleasePeriod;
                        break;
                }
            }
            else
            {
                this.RemainCooldownTime = DEFAULT_COOLDOWN;
            }
        }

        /// <summary>
        /// Example: with a period of 3, three calls return false, false, then true, and the third
        /// call resets the time to 3.
        /// </summary>
        public bool UpdateCountdown()
        {
            this.RemainCooldownTime--;
            if (this.RemainCooldownTime <= 0)
            {
                this.ResetCooldown();
                return true;
            }
            return false;
        }

        public long CarbonReleaseAmount
        {
            get
            {
                return this.Decoration == null ? 1 : this.Decoration.CarbonReleaseAmount;
            }
        }
        public long TreasuryReleaseAmount
        {
            get
            {
                return this.Decoration == null ? 1 : this.Decoration.TreasuryReleaseAmount;
            }
        }
    }
}

namespace Melsatra.MailService
{
    /// <summary>
    /// One server mail. RewardType is a ServerMailRewardType ("gem", "char", "deco", "struc");
    /// RewardValue is the gem amount for "gem", else the item id.
    /// </summary>
    public class MailInfo
    {
        public int MailId;
        public string RewardType;
        public long RewardValue;
    }
}

/// <summary>
/// Server mail reward: duplicate flag, type, item id or gem count, and duplicate gem amount.
/// </summary>
public class ServerRewardItem
{
    public bool Duplicate;
    public string Type;
    public int OrgValue;
    public int DupValue;
}

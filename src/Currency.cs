/// <summary>
/// What a price or reward is paid in (Common.GetCurrencyByString).
/// </summary>
public enum Currency
{
	None,
	Coin,
	Gem,
	Token
}

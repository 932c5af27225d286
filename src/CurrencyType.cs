/// <summary>
/// Names the three in-game currency kinds: tickets, diamonds and ad tokens.
/// </summary>
public enum CurrencyType {
    Ticket,
    Diamond,
    AdToken,
}

/// <summary>
/// Five equipment states numbered consecutively, from MINIMUM at 1 to FULL at 5.
/// </summary>
public enum EquipmentState
{
	MINIMUM = 1,
	RXONLY = 2,
	TXONLY = 3,
	NOTXRX = 4,
	FULL = 5
}

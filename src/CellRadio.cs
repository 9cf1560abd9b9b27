/// <summary>
/// The cellular radio's values the cellcore line calls take or fill: the radio support, the GPRS
/// class, call barring, the system type, the radio presence and the registration status.
/// </summary>
public enum EquipmentInfo
{
}

public enum GprsClass
{
}

public enum BarringInfo
{
}

public enum SystemTypeInfo
{
}

public enum RadioPresenceInfo
{
}

public enum RegisterInfo
{
}

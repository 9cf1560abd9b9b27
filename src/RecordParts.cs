/// <summary>
/// Parts of the settings records (Components, HeaderRecord) whose layout nothing in the program
/// reads or writes.
/// </summary>
public struct PrimaryPart { }
public struct SecondaryPart { }
public struct TertiaryPart { }
public struct QuaternaryPart { }
public struct FallbackPart { }
public struct HeaderOrigin { }

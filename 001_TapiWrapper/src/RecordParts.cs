/// <summary>
/// Parts of the settings records (Components, HeaderRecord) whose layout nothing in the program
/// reads or writes.
/// </summary>
public struct sn { }
public struct sm { }
public struct so { }
public struct sp { }
public struct ub { }
public struct uc { }

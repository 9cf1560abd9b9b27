/// <summary>
/// The base of the settings records, made with the record's id.
/// </summary>
public class RecordBase
{
    public RecordBase(int id)
    {
    }
}

/*
 * Holds static string values: one loaded from ResourceStrings by numeric key and two fixed key
 * names. Also holds RecordSettings, a RecordBase subclass made of public record fields.
 */
using System;
using System.Text;
using System.ComponentModel;

internal sealed class AppStrings
{
    public AppStrings()
    {
    }

    public static string DefaultValue = ResourceStrings.GetString(410324572);

    public struct ResourceKeys
    {
        public static string ConfigKey = "remote_status";
        public static string SettingKey = "remote_account";
    }
}

public sealed class RecordSettings : RecordBase
{
    public int Id;
    public int Flags;
    public int Count;
    public int Offset;
    public HeaderRecord Header;
    public int Version;
    public FooterRecord Footer;
    public int Length;
    public BodyRecord Body;
    public int Checksum;
    public TrailerRecord Trailer;
    public int Status;

    /// <summary>
    /// The id goes both to the base constructor and into Id; every other field keeps its default.
    /// </summary>
    public RecordSettings(int id) : base(id)
    {
        Id = id;
    }
}

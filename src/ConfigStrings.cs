/// <summary>
/// Holds 111 string settings in public static fields that start from resource strings and can be
/// overridden from an XML file. LoadConfig parses the file once, then looks up one key per field
/// through ReadValue. ReadValue evaluates an XPath built from a resource prefix and the key, and
/// returns the node's text or an empty string. A non-empty result replaces the field's current
/// value, and an empty one leaves it unchanged, so a file only needs the entries it changes. The
/// fields are shared static state: readers see the resource defaults until LoadConfig has run and
/// the loaded values afterwards.
/// </summary>
internal sealed class ConfigStrings
{
    /// <summary>
    /// The class has no instance state, since every value lives in the static fields, so an
    /// instance gives access to nothing extra.
    /// </summary>
    public ConfigStrings()
    {
    }

    /// <summary>
    /// Each default is fetched by resource id during type initialization, and static initializers
    /// run in declaration order before any field is first read. Every field therefore holds its
    /// resource default from the start. The fields are not readonly, so LoadConfig can replace them
    /// later, and readers get whatever was assigned last.
    /// </summary>
    public static string ConfigValue001 = ResourceStrings.GetString(410332160);
    public static string ConfigValue002 = ResourceStrings.GetString(410342543);
    public static string ConfigValue003 = ResourceStrings.GetString(410343282);
    public static string ConfigValue004 = ResourceStrings.GetString(410343276);
    public static string ConfigValue005 = ResourceStrings.GetString(410333348);
    public static string ConfigValue006 = ResourceStrings.GetString(410343254);
    public static string ConfigValue007 = ResourceStrings.GetString(410334978);
    public static string ConfigValue008 = ResourceStrings.GetString(410332552);
    public static string ConfigValue009 = ResourceStrings.GetString(410343233);
    public static string ConfigValue010 = ResourceStrings.GetString(410343223);
    public static string ConfigValue011 = ResourceStrings.GetString(410324085);
    public static string ConfigValue012 = ResourceStrings.GetString(410343224);
    public static string ConfigValue013 = ResourceStrings.GetString(410343208);
    public static string ConfigValue014 = ResourceStrings.GetString(410343169);
    public static string ConfigValue015 = ResourceStrings.GetString(410322865);
    public static string ConfigValue016 = ResourceStrings.GetString(410343415);
    public static string ConfigValue017 = ResourceStrings.GetString(410343399);
    public static string ConfigValue018 = ResourceStrings.GetString(410343377);
    public static string ConfigValue019 = ResourceStrings.GetString(410343373);
    public static string ConfigValue020 = ResourceStrings.GetString(410324417);
    public static string ConfigValue021 = ResourceStrings.GetString(410343357);
    public static string ConfigValue022 = ResourceStrings.GetString(410321822);
    /// <summary>
    /// ConfigValue023 and ConfigValue024 read the same resource id, so both start with the same
    /// text; LoadConfig reads a separate key for each, so the file can make them differ.
    /// </summary>
    public static string ConfigValue023 = ResourceStrings.GetString(410343340);
    public static string ConfigValue024 = ResourceStrings.GetString(410343340);
    public static string ConfigValue025 = ResourceStrings.GetString(410330598);
    public static string ConfigValue026 = ResourceStrings.GetString(410322934);
    public static string ConfigValue027 = ResourceStrings.GetString(410335217);
    public static string ConfigValue028 = ResourceStrings.GetString(410343327);
    public static string ConfigValue029 = ResourceStrings.GetString(410343305);
    public static string ConfigValue030 = ResourceStrings.GetString(410324097);
    public static string ConfigValue031 = ResourceStrings.GetString(410343035);
    public static string ConfigValue032 = ResourceStrings.GetString(410337347);
    public static string ConfigValue033 = ResourceStrings.GetString(410343021);
    public static string ConfigValue034 = ResourceStrings.GetString(410329538);
    public static string ConfigValue035 = ResourceStrings.GetString(410342994);
    public static string ConfigValue036 = ResourceStrings.GetString(410332564);
    public static string ConfigValue037 = ResourceStrings.GetString(410322296);
    public static string ConfigValue038 = ResourceStrings.GetString(410322732);
    public static string ConfigValue039 = ResourceStrings.GetString(410342980);
    public static string ConfigValue040 = ResourceStrings.GetString(410322769);
    public static string ConfigValue041 = ResourceStrings.GetString(410342985);
    public static string ConfigValue042 = ResourceStrings.GetString(410342962);
    public static string ConfigValue043 = ResourceStrings.GetString(410342947);
    public static string ConfigValue044 = ResourceStrings.GetString(410324767);
    public static string ConfigValue045 = ResourceStrings.GetString(410342943);
    public static string ConfigValue046 = ResourceStrings.GetString(410342925);
    /// <summary>
    /// This default reads resource id 410330376, which DesignSerializer.SystemColorNames also
    /// reads, so editing that resource affects both.
    /// </summary>
    public static string ConfigValue047 = ResourceStrings.GetString(410330376);
    public static string ConfigValue048 = ResourceStrings.GetString(410343143);
    public static string ConfigValue049 = ResourceStrings.GetString(410343132);
    public static string ConfigValue050 = ResourceStrings.GetString(410330621);
    public static string ConfigValue051 = ResourceStrings.GetString(410343107);
    public static string ConfigValue052 = ResourceStrings.GetString(410343089);
    /// <summary>
    /// This default reads resource id 410343078, the same id DesignSerializer uses for its name
    /// attributes, so editing that resource changes both.
    /// </summary>
    public static string ConfigValue053 = ResourceStrings.GetString(410343078);
    public static string ConfigValue054 = ResourceStrings.GetString(410335000);
    public static string ConfigValue055 = ResourceStrings.GetString(410343083);
    public static string ConfigValue056 = ResourceStrings.GetString(410322289);
    public static string ConfigValue057 = ResourceStrings.GetString(410343070);
    public static string ConfigValue058 = ResourceStrings.GetString(410343055);
    public static string ConfigValue059 = ResourceStrings.GetString(410341744);
    public static string ConfigValue060 = ResourceStrings.GetString(410341729);
    public static string ConfigValue061 = ResourceStrings.GetString(410341717);
    public static string ConfigValue062 = ResourceStrings.GetString(410341726);
    public static string ConfigValue063 = ResourceStrings.GetString(410341711);
    public static string ConfigValue064 = ResourceStrings.GetString(410341695);
    public static string ConfigValue065 = ResourceStrings.GetString(410341678);
    public static string ConfigValue066 = ResourceStrings.GetString(410341657);
    public static string ConfigValue067 = ResourceStrings.GetString(410324866);
    public static string ConfigValue068 = ResourceStrings.GetString(410324444);
    public static string ConfigValue069 = ResourceStrings.GetString(410332707);
    public static string ConfigValue070 = ResourceStrings.GetString(410332874);
    public static string ConfigValue071 = ResourceStrings.GetString(410324572);
    public static string ConfigValue072 = ResourceStrings.GetString(410324373);
    public static string ConfigValue073 = ResourceStrings.GetString(410324153);
    public static string ConfigValue074 = ResourceStrings.GetString(410341644);
    public static string ConfigValue075 = ResourceStrings.GetString(410330010);
    public static string ConfigValue076 = ResourceStrings.GetString(410335175);
    public static string ConfigValue077 = ResourceStrings.GetString(410341887);
    public static string ConfigValue078 = ResourceStrings.GetString(410341858);
    public static string ConfigValue079 = ResourceStrings.GetString(410341854);
    public static string ConfigValue080 = ResourceStrings.GetString(410341833);
    public static string ConfigValue081 = ResourceStrings.GetString(410341819);
    public static string ConfigValue082 = ResourceStrings.GetString(410341804);
    public static string ConfigValue083 = ResourceStrings.GetString(410341783);
    public static string ConfigValue084 = ResourceStrings.GetString(410341766);
    /// <summary>
    /// This default reads resource id 410322898, the same id DesignSerializer.WriteCell uses for
    /// its type attribute.
    /// </summary>
    public static string ConfigValue085 = ResourceStrings.GetString(410322898);
    public static string ConfigValue086 = ResourceStrings.GetString(410341493);
    public static string ConfigValue087 = ResourceStrings.GetString(410341477);
    public static string ConfigValue088 = ResourceStrings.GetString(410341457);
    public static string ConfigValue089 = ResourceStrings.GetString(410341452);
    public static string ConfigValue090 = ResourceStrings.GetString(410341433);
    public static string ConfigValue091 = ResourceStrings.GetString(410341423);
    public static string ConfigValue092 = ResourceStrings.GetString(410341376);
    public static string ConfigValue093 = ResourceStrings.GetString(410341625);
    public static string ConfigValue094 = ResourceStrings.GetString(410341576);
    public static string ConfigValue095 = ResourceStrings.GetString(410341509);
    public static string ConfigValue096 = ResourceStrings.GetString(410341515);
    public static string ConfigValue097 = ResourceStrings.GetString(410342267);
    public static string ConfigValue098 = ResourceStrings.GetString(410342251);
    public static string ConfigValue099 = ResourceStrings.GetString(410324179);
    public static string ConfigValue100 = ResourceStrings.GetString(410324062);
    public static string ConfigValue101 = ResourceStrings.GetString(410323997);
    public static string ConfigValue102 = ResourceStrings.GetString(410342217);
    public static string ConfigValue103 = ResourceStrings.GetString(410342178);
    public static string ConfigValue104 = ResourceStrings.GetString(410333034);
    public static string ConfigValue105 = ResourceStrings.GetString(410332369);
    public static string ConfigValue106 = ResourceStrings.GetString(410342146);
    public static string ConfigValue107 = ResourceStrings.GetString(410342374);
    public static string ConfigValue108 = ResourceStrings.GetString(410342363);
    public static string ConfigValue109 = ResourceStrings.GetString(410342345);
    public static string ConfigValue110 = ResourceStrings.GetString(410342334);
    /// <summary>
    /// ConfigValue111 is the last field, and LoadConfig has exactly one override step for each
    /// field from ConfigValue001 to here, so a new field needs both a declaration and its own step
    /// there.
    /// </summary>
    public static string ConfigValue111 = ResourceStrings.GetString(410332959);

    /// <summary>
    /// Reads the XML file at path and overrides fields in place; it returns nothing and lets no
    /// exception out, so a caller cannot tell a failed load from a file that changed nothing. A
    /// second call applies the new file on top of the current values, not on top of the resource
    /// defaults: a key missing from the second file keeps the value from the first load.
    /// </summary>
    public static void LoadConfig(string path)
    {
        try
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // With the resolver set to null, Load does not resolve external DTDs or entities the
            // file refers to.
            document.XmlResolver = null;
            // Load throws for a missing or unreadable file or malformed XML. Control then jumps to
            // the catch before any field is touched, so all fields keep their previous values.
            document.Load(path);
            // Every step follows this pattern: the key comes from a resource id, ReadValue returns
            // its text or an empty string, and the field changes only for a non-empty result.
            // Example: if the file lacks this key, ReadValue logs the miss and returns an empty
            // string, so ConfigValue001 keeps its default.
            string value = ReadValue(document, ResourceStrings.GetString(410340443));
            // IsNullOrEmpty does not trim, so a value of a single space still replaces the
            // default, while an element with no text can never clear a field to empty.
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue001 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340424));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue002 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340408));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue003 = value;
            }
            // This step fills ConfigValue005 and the next one fills ConfigValue004, the reverse of
            // their declaration order. No step reads any field, so reordering steps does not
            // change the outcome.
            value = ReadValue(document, ResourceStrings.GetString(410340372));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue005 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340359));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue004 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340362));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue006 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340583));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue007 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340567));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue008 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340549));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue009 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340532));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue010 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340538));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue011 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340520));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue012 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340506));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue013 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341245));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue014 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341228));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue015 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341211));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue016 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341173));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue017 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341153));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue018 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341151));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue019 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341129));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue020 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341369));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue021 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341354));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue022 = value;
            }
            // Because ConfigValue023 and ConfigValue024 share a default, a file that sets only one
            // of them leaves the other at that shared text.
            value = ReadValue(document, ResourceStrings.GetString(410341339));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue023 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341303));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue024 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341283));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue025 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341277));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue026 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341251));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue027 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340979));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue028 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340974));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue029 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340954));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue030 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340918));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue031 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340901));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue032 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340883));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue033 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340877));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue034 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341113));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue035 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341100));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue036 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341074));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue037 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341069));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue038 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341054));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue039 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341036));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue040 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340996));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue041 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410341002));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue042 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339684));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue043 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339666));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue044 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339657));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue045 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339640));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue046 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339614));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue047 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339596));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue048 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339815));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue049 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339799));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue050 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339781));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue051 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339765));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue052 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339748));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue053 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339754));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue054 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339737));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue055 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339721));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue056 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339453));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue057 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339439));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue058 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339421));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue059 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339407));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue060 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339388));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue061 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339362));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue062 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339357));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue063 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339343));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue064 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339576));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue065 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339540));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue066 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339524));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue067 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339531));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue068 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339513));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue069 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339503));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue070 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339486));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue071 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339464));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue072 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340196));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue073 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340183));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue074 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340160));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue075 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340151));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue076 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340134));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue077 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340118));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue078 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340108));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue079 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340345));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue080 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340309));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue081 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340315));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue082 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340303));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue083 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340280));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue084 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340264));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue085 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340254));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue086 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340232));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue087 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339942));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue088 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339935));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue089 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339893));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue090 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339876));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue091 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339859));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue092 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340093));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue093 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340063));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue094 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410340025));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue095 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410339995));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue096 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342757));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue097 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342727));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue098 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342689));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue099 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342675));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue100 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342665));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue101 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342882));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue102 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342855));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue103 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342823));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue104 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342802));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue105 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342792));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue106 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342508));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue107 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342465));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue108 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342449));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue109 = value;
            }
            value = ReadValue(document, ResourceStrings.GetString(410342435));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue110 = value;
            }
            // ReadValue catches its own exceptions, but the resource lookups run outside it. If
            // anything between steps throws, the fields already set keep their new values and the
            // rest keep their old ones, so the load is not all-or-nothing.
            value = ReadValue(document, ResourceStrings.GetString(410342431));
            if (!string.IsNullOrEmpty(value))
            {
                ConfigValue111 = value;
            }
        }
        catch (System.Exception ex)
        {
            // The failure is logged with the path inserted into the message and then swallowed, so
            // the method returns normally.
            Logger2.WriteException(string.Format(ResourceStrings.GetString(410342655), path), ex);
        }
    }

    /// <summary>
    /// Returns the text of the first node selected by the XPath formed from a resource prefix
    /// followed by key, or an empty string if that fails. InnerText joins the text of the node and
    /// all its descendants, so an element with child elements yields their combined text.
    /// </summary>
    private static string ReadValue(System.Xml.XmlDocument document, string key)
    {
        try
        {
            // With no matching node, SelectSingleNode returns null and reading InnerText throws
            // NullReferenceException; a key that makes the XPath invalid throws XPathException.
            // Both land in the catch below, which turns an absent key into an empty result.
            string value = document.SelectSingleNode(ResourceStrings.GetString(410342604) + key).InnerText;
            return value;
        }
        catch (System.Exception ex)
        {
            // Every missing key is logged, so a file that sets only 3 of the 111 keys produces 108
            // log entries per load.
            Logger2.WriteException(string.Format(ResourceStrings.GetString(410342589), key), ex);
        }
        // Reached only after the catch; the empty string is what LoadConfig treats as no value.
        return string.Empty;
    }
}

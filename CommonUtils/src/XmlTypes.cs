namespace CommonUtils
{
    /// <summary>Kinds of XML exchanged with the server; selects the XML debug output tab.</summary>
    public enum XmlTypes
    {
        SESSION_REQUEST
    }
}

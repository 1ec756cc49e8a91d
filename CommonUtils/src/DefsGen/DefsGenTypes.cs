namespace CommonUtils.DefsGen
{
    /// <summary>Kind of a C type described by the generated trace descriptors.</summary>
    public enum TypeContents
    {
        ct_BaseType,
        ct_EnumType,
        ct_TypedefType,
        ct_StructureOrClass,
        ct_Union,
        ct_BitfieldType,
        ct_PointerType
    }

    /// <summary>How a structure or union member is printed in a trace record.</summary>
    public enum TracePrintTypeFormatMode
    {
        Default
    }

    /// <summary>What an information element of a trace record holds.</summary>
    public enum IEContentsType
    {
        IEC_TYPEUNION
    }

    /// <summary>What a trace record holds.</summary>
    public enum TraceRecordContentsType
    {
        TRC_TYPEUNION
    }
}

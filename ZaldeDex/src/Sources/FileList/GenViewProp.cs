namespace ZaldeDex.Sources.FileList
{
    /// <summary>
    /// Properties of a generated playlist view: its ELLELIX_SEST_GEN_VIEWS record.
    /// </summary>
    public class GenViewProp : SourcePropView
    {
        public GenViewProp()
            : base(Constants.ELLELIX_SEST_GEN_VIEWS.TableName, "GenViewId", "pName", "GenTag_Type")
        {
        }
    }
}

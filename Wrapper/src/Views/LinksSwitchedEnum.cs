namespace Wrapper.adm_value
{
    /// <summary>
    /// Context-link sets a view switches between (the case of a CaseDef).
    /// </summary>
    public enum LinksSwitchedEnum
    {
        ZonesMenus
    }
}

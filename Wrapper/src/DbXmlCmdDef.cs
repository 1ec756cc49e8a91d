namespace Wrapper
{
    /// <summary>
    /// Describes one script command and acts as the factory for its executable instances.
    /// </summary>
    public abstract class DbXmlCmdDef
    {
        // názov príkazu
        public string[] m_Command;

        // porovnávateľné atribúty
        public string[] m_CompAttr;

        // voliteľné atribúty
        public string[] m_OptAttr;

        // môže byť tento príkaz poskytovateľom atribútov (napr. if to by mal byť)
        public bool m_AnyAttrs;

        // vytvorí nový príkaz patriaci tejto definícii
        public abstract DbXmlCmd CreateCmd();
    }
}

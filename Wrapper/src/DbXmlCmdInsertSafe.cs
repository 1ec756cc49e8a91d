
/*
 * Defines the insert command: the Table command name, a Var attribute list and no extra
 * attributes. A safe subclass sets m_Safe to true before running.
 */
namespace Wrapper
{
  public abstract class DbXmlCmdDefInsert : DbXmlCmdDef
  {
    public DbXmlCmdDefInsert()
    {
      m_Command = new string[] { "Table" };
      m_CompAttr = new string[] { "Var" };
      m_AnyAttrs = false;
    }

    public override DbXmlCmd CreateCmd()
    {
      return new DbXmlCmdInsert();
    }
  }

  public class DbXmlCmdInsertSafe : DbXmlCmdInsert
  {
    public DbXmlCmdInsertSafe()
    {
      m_Safe = true;
    }
  }

}

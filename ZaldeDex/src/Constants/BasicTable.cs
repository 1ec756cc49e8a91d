/*
 * Static helpers shared by the table-constant classes, such as DB_TIME_CONDITIONS, that build text
 * fragments: a Par(...) wrapper, comma-joined column lists and ascending sort clauses.
 */
namespace ZaldeDex.Constants
{
    public class BasicTable
    {
        public static string CreatePar(string parameterName) { return string.Format("Par({0})", parameterName); }

        public static string Join(params string[] columns) { return string.Join(",", columns); }

        //CONST
        public static string PriorityASC { get { return "Priority ASC"; } }
        public static string OrderBy(string columnName) { return string.Format("{0} ASC", columnName); }
    }
}

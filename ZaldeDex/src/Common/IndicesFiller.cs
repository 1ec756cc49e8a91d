/*
 * Sets every public static int field of a type to the index of the DataTable column with the same
 * name, or to -1 where no such column exists. It returns the column index of the field marked with
 * IndicesIdAttribute.
 */
using System;
using System.Reflection;
using System.Data;
using ZaldeDex.NSPObjects;

namespace ZaldeDex.Common
{
    public class IndicesFiller
    {
        public static int Fill<T>(DataTable table)
        {
            return Fill(table, typeof(T));
        }

        public static int Fill(DataTable table, Type indicesType)
        {
            int idIndex = 0;

            FieldInfo[] publicStaticFields = indicesType.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo publicStaticField in publicStaticFields)
            {
                if (publicStaticField.FieldType == typeof(int))
                {
                    int index = table.Columns.IndexOf(publicStaticField.Name);
                    // The id check stays open while idIndex is 0, so a marked column at index 0
                    // leaves later marked fields eligible; 0 is also returned when no field is
                    // marked.
                    if (idIndex == 0 && publicStaticField.GetCustomAttributes(typeof(IndicesIdAttribute), true).Length == 1)
                    {
                        idIndex = index;
                    }
                    publicStaticField.SetValue(null, index);
                }
            }

            return idIndex;
        }
    }
}

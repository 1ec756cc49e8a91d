/*
 * Base for typed row wrappers: each entity holds one DataRow and reads and writes its columns
 * through properties, while the static helpers build entities from a DataView by calling the
 * subclass constructor that takes a DataRow.
 */
namespace ZaldeDex.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

    public abstract class AEntity
    {
        #region Properties

        public DataRow Row
        {
            get { return m_row; }
        }
        /// <summary>
        /// Set to Default by the constructor; only getters that pass it to their helper honour it,
        /// and setters always write current values.
        /// </summary>
        public DataRowVersion RowVersion { get; set; }

        #endregion

        #region Fields

        protected DataRow m_row;

        #endregion

        #region Constructors

        public AEntity(DataRow row)
        {
            m_row = row;
            RowVersion = DataRowVersion.Default;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up T's public DataRow constructor once, then invokes it for each row the view
        /// exposes, in view order; a null view gives an empty list.
        /// </summary>
        public static List<T> CreateEntities<T>(DataView view) where T : AEntity
        {
            List<T> data = new List<T>();

            if (view == null)
            {
                return data;
            }

            ConstructorInfo cons = typeof(T).GetConstructor(new Type[] { typeof(DataRow) });

            foreach (DataRowView drv in view)
            {
                T entity = cons.Invoke(new object[] { drv.Row }) as T;
                data.Add(entity);
            }

            return data;
        }

        /// <summary>
        /// Gives null for a null or empty view; otherwise builds T from the view's first row in its
        /// sort order.
        /// </summary>
        public static T CreateFirstEntity<T>(DataView view) where T : AEntity
        {
            if (view == null || view.Count == 0)
            {
                return null;
            }

            return typeof(T).GetConstructor(new Type[] { typeof(DataRow) }).Invoke(new object[] { view[0].Row }) as T;
        }

        /// <summary>
        /// An existing row is only marked Deleted until AcceptChanges, while a newly added row is
        /// removed at once.
        /// </summary>
        public void Delete()
        {
            m_row.Delete();
        }

        /// <summary>
        /// Matching ignores case, so "abc" and "ABC" give the same member; an unknown name throws
        /// ArgumentException.
        /// </summary>
        public static T GetEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        #endregion
    }
}

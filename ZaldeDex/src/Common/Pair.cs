/*
 * Holds two values of any types and serializes them through ISerializable under the keys First and
 * Second.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    /// <summary>
    /// Pair of objects of any types.
    /// </summary>
    /// <typeparam name="T1">Type of first object.</typeparam>
    /// <typeparam name="T2">Type of second object.</typeparam>
    [Serializable]
    public class Pair<T1, T2> : ISerializable
    {

        private T1 m_first;

        private T2 m_second;

        public T1 First
        {
            get { return m_first; }
            set { m_first = value; }
        }

        public T2 Second
        {
            get { return m_second; }
            set { m_second = value; }
        }

        #region Constructors

        public Pair()
        { 
        }

        /// <summary>
        /// Deserialization constructor called by the formatter; its keys and types must match the
        /// ones GetObjectData writes.
        /// </summary>
        public Pair(SerializationInfo info, StreamingContext ctxt)
        {
            m_first = (T1)info.GetValue("First", typeof(T1));
            m_second = (T2)info.GetValue("Second", typeof(T2));
        }

        public Pair(T1 first, T2 second)
        {
            m_first = first;
            m_second = second;
        }

        #endregion

        /// <summary>
        /// Writes both values under fixed names, which the deserialization constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("First", m_first);
            info.AddValue("Second", m_second);
        }
    }
}

/*
 * Pairs a display text with a value of type T, and ToString returns the text so that controls that
 * show ToString display it.
 */
namespace ZaldeDex.Common
{
    public class ComboItem<T>
    {
        public string m_text;
        public T m_value;

        public ComboItem(string text, T value)
        {
            m_text = text;
            m_value = value;
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}

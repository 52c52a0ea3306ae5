/*
 * Mutable pair and triple containers whose items can be read and reassigned after construction.
 */
namespace CSharpExtension
{
    /// <summary>
    /// The pair exposes each value under two property names, a lowercase one and a capitalised one,
    /// both backed by the same field, so a write through either name is seen through the other.
    /// </summary>
    public class Tuple<T1, T2>
    {
        private T1 m_item1;
        private T2 m_item2;

        public Tuple(T1 item1, T2 item2)
        {
            // The constructor assigns through the lowercase setters, which store into m_item1 and
            // m_item2.
            this.item1 = item1;
            this.item2 = item2;
        }

        public T1 item1
        {
            get { return m_item1; }
            set { m_item1 = value; }
        }

        public T2 item2
        {
            get { return m_item2; }
            set { m_item2 = value; }
        }

        public T1 Item1 { get { return m_item1; } set { m_item1 = value; } }
        public T2 Item2 { get { return m_item2; } set { m_item2 = value; } }
    }

    /// <summary>
    /// Mutable three-value group; every item can be reassigned after construction.
    /// </summary>
    public class Tuple<T1, T2, T3>
    {
        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.Item3 = item3;
        }

        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public T3 Item3 { get; set; }
    }
}

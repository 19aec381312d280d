/*
 * Holds a selected element together with its zero-based position in the source sequence.
 */
namespace TorreVik.Eulear.Utilities
{
    public class ValueAndIndex<TValue>
    {
        public ValueAndIndex(TValue value, int index)
        {
            Index = index;
            Value = value;
        }

        public TValue Value { get; private set; }
        public int Index { get; private set; }
    }
}

/*
 * A single generic key-value pair implementing IBasicModel, with IsEmpty starting true.
 */
namespace ADS
{
    public class JalrirenDictionary<T1, T2> : IBasicModel
    {
        public T1 Key { get; set; }
        public T2 Value { get; set; }
        public bool IsEmpty { get; set; } = true;
    }
}

// Stand-in for the SerialPortWrapper library: one id/value pair of a device reply.
namespace SerialPortWrapper
{
    /// <summary>
    /// A struct, so a search that finds nothing gives a pair whose Key and Value are null.
    /// </summary>
    public struct ResponseValue
    {
        public ResponseValue(object key, object value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// The id, boxed as the reply's id type (uint for statuses).
        /// </summary>
        public object Key { get; }

        public object Value { get; }
    }
}

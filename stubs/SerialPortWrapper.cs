// Stand-in for the SerialPortWrapper library: the values of a device's reply.
namespace SerialPortWrapper
{
    /// <summary>
    /// One value of a reply, under its key.
    /// </summary>
    public struct ResponseValue
    {
        public ResponseValue(int key, object value)
        {
            Key = key;
            Value = value;
        }

        public int Key { get; }

        public object Value { get; }
    }
}

namespace Starborne.Commons.Networking
{
    /// <summary>
    /// One parameter of an operation: the code it is sent under and its value.
    /// </summary>
    public class ParameterPair
    {
        public ParameterPair(ParameterCode code, object value)
        {
            Code = code;
            Value = value;
        }

        public ParameterCode Code { get; private set; }

        public object Value { get; private set; }
    }
}

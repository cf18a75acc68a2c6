/*
 * Exception types with fixed messages, one for bad input data, one for invalid parameters.
 */
namespace SevenZip
{
    internal class DataErrorException : System.ApplicationException
    {
        public DataErrorException() : base("Data Error") { }
    }

    internal class InvalidParamException : System.ApplicationException
    {
        public InvalidParamException() : base("Invalid Parameter") { }
    }
}

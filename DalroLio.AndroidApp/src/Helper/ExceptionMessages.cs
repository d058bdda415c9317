/*
 * Shared constant message texts for an unknown error and for bad data.
 */
namespace DalroLio.AndroidApp.Helper
{
    public static class ExceptionMessages
    {
        public const string UnknownException = "Unexpected Error";
        public const string CorruptedDataException = "Bad Data";
    }
}

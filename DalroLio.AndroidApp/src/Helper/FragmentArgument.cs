/*
 * Name/value pair that PutValue stores in a Bundle; only string and bool values are kept.
 */
namespace DalroLio.AndroidApp.Helper
{
    public class FragmentArgument
    {
        public string ArgumentName { get; set; }
        public object ArgumentValue { get; set; }
    }
}

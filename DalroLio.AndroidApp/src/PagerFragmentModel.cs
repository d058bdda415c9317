/*
 * Holds a name and its FragmentArgument array, set together by the constructor and changeable
 * afterwards.
 */
using DalroLio.AndroidApp.Helper;

namespace DalroLio.AndroidApp
{
    public class PagerFragmentModel
    {
        public string Name { get; set; }

        public FragmentArgument[] FragmentArguments { get; set; }

        public PagerFragmentModel(string name, FragmentArgument[] fragmentArguments)
        {
            Name = name;
            FragmentArguments = fragmentArguments;
        }
    }
}

/*
 * A fragment titled "Future Feature" that only inflates a fixed layout. That title belongs to none
 * of FragmentRegistry's groups, so going back from it leads to the landing page with HOME
 * selected.
 */
using Android.OS;

using Android.Views;
namespace DalroLio.AndroidApp.Fragments
{
    public class FutureFeatureFragment : BaseFragment
    {
        public FutureFeatureFragment()
        {
            this.Title = "Future Feature";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.FutureFeature, null);
            return view;
        }
    }
};

/*
 * Feeds a fixed array of fragments to a state-saving pager, using each fragment's
 * LeaveRequestStatus argument as its tab title.
 */
using AndroidX.Fragment.App;
using Java.Lang;

namespace DalroLio.AndroidApp.Controls.LeaveRequest
{
    public class LeaveFragmentPagerAdapter : FragmentStatePagerAdapter
    {
        private readonly Fragment[] _fragments;

        public LeaveFragmentPagerAdapter(FragmentManager fm, params Fragment[] fragments)
            : base(fm)
        {
            _fragments = fragments;
        }

        public override int Count => _fragments.Length;

        public override Fragment GetItem(int position)
        {
            return _fragments[position];
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            // A position past the end gives an empty title instead of an index error.
            if (_fragments.Length == 0 || position > _fragments.Length - 1)
            {
                return new String();
            }
            var fragment = GetItem(position);
            // The fragment must carry an arguments bundle for this read to work.
            var requestStatus = fragment.Arguments.GetString("LeaveRequestStatus");
            return new String(requestStatus);
        }
    }
}

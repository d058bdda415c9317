/*
 * Supplies the rows of the public holiday list from PublicHolidayInfo flags. Separator rows show a
 * heading text. The closest event gets a highlighted row: a "today" layout if its date is today,
 * else a "closest" layout with a day counter. All other holidays use a standard row that is
 * recycled through a view holder. Its day-counter background is tinted and its label set to SINCE
 * or UNTIL according to GetItemViewType, which ranks the flags passed, closest, regional, current
 * year, future year. Separator and highlighted rows are inflated fresh on every call and never
 * reused.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using BaseActivity = DalroLio.AndroidApp.BaseActivity;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Android.Content;
using DalroLio.Core.BusinessLayer.Model.Summary;

namespace DalroLio.AndroidApp
{
    public class PublicHolidayItemAdapter : BaseAdapter
    {
        private IList<PublicHolidayInfo> _publicHolidays;
        private BaseActivity _baseActivity;

        /// <summary>
        /// These values are the view type ids returned by GetItemViewType. They run 0 to 4,
        /// matching ViewTypeCount.
        /// </summary>
        private const int ItemTypePassed = 0;
        private const int ItemTypeCurrent = 1;
        private const int ItemTypeCurrentYear = 2;
        private const int ItemTypeFutureYear = 3;
        private const int ItemTypeRegional = 4;

        /// <summary>
        /// The separator view made for the latest separator row; each separator row gets its own
        /// view with its own text.
        /// </summary>
        private View _separateItem;
        /// <summary>
        /// Like _separateItem, this is overwritten for each separator row and only read within the
        /// same GetView call.
        /// </summary>
        private TextView _tvNextYear;

        public PublicHolidayItemAdapter(BaseActivity activity, IList<PublicHolidayInfo> list)
        {
            _publicHolidays = list;
            _baseActivity = activity;
        }

        public override int Count
        {
            get
            {
                return _publicHolidays.Count;
            }
        }

        /// <summary>
        /// No item object is exposed, so anything asking the list for an item gets null. GetView
        /// reads data straight from _publicHolidays by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// The checks run in order: separator first, then closest event, and only then the
        /// recyclable standard row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var data = _publicHolidays[position];

            if (data.SeparateItem)
            {
                // Inflated without a parent for each separator row, so no two rows share a view.
                _separateItem = LayoutInflater.From(_baseActivity).Inflate(Resource.Layout.holiday_list_separate_item, null);
                _tvNextYear = _separateItem.FindViewById<TextView>(Resource.Id.tvNextYear);

                _tvNextYear.Text = data.FormattedDate;

                return _separateItem;
            }
            else
            {
                if(data.IsClosestEvent)
                {
                    DateTime compareDate = data.Date;

                    // Only the date parts are compared, so a holiday at any time on today's date
                    // takes the "today" layout.
                    if(compareDate.Date == DateTime.Today)
                    {
                        // convertView is ignored here, so a new view is inflated every time this
                        // row is shown.
                        View holidayItemToday = LayoutInflater.From(_baseActivity).Inflate(Resource.Layout.holiday_list_item_today, null);

                        holidayItemToday.FindViewById<TextView>(Resource.Id.tvHolidayTitleToday).Text = data.Name;

                        holidayItemToday.FindViewById<TextView>(Resource.Id.tvHolidayDateToday).Text = data.FormattedDate;

                        ImageView ivTransferToday = holidayItemToday.FindViewById<ImageView>(Resource.Id.ivTransferToday);

                        if (data.Transferred)
                        {
                            ivTransferToday.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            ivTransferToday.Visibility = ViewStates.Gone;
                        }

                        return holidayItemToday;
                    }
                    else
                    {
                        View holidayItemClosest = LayoutInflater.From(_baseActivity).Inflate(Resource.Layout.holiday_list_item_closest, null);

                        holidayItemClosest.FindViewById<TextView>(Resource.Id.tvDayCounterClosest).Text = data.DayCounter;

                        holidayItemClosest.FindViewById<TextView>(Resource.Id.tvHolidayTitleClosest).Text = data.Name;

                        holidayItemClosest.FindViewById<TextView>(Resource.Id.tvHolidayDateClosest).Text = data.FormattedDate;

                        ImageView ivTransferClosest = holidayItemClosest.FindViewById<ImageView>(Resource.Id.ivTransferClosest);

                        if (data.Transferred)
                        {
                            ivTransferClosest.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            ivTransferClosest.Visibility = ViewStates.Gone;
                        }

                        return holidayItemClosest;
                    }
                }
                else
                {
                    PublicHolidayViewHolder viewHolder;

                    // Separator and highlighted views carry no holder tag. If one is handed back
                    // for reuse, this test rejects it and a fresh standard row is inflated.
                    if (convertView == null || !(convertView.Tag is PublicHolidayViewHolder))
                    {
                        viewHolder = new PublicHolidayViewHolder();

                        // Passing the parent with attachToRoot false gives the row the list's
                        // layout parameters without adding it to the list.
                        convertView = LayoutInflater.From(_baseActivity).Inflate(Resource.Layout.holiday_list_item, parent, false);

                        viewHolder.LlDayCounter = convertView.FindViewById<LinearLayout>(Resource.Id.llDayCounter);
                        viewHolder.TvDayCounter = convertView.FindViewById<TextView>(Resource.Id.tvDayCounter);
                        viewHolder.TvSince = convertView.FindViewById<TextView>(Resource.Id.tvSince);
                        viewHolder.TvHolidayTitle = convertView.FindViewById<TextView>(Resource.Id.tvHolidayTitle);
                        viewHolder.TvHolidayDate = convertView.FindViewById<TextView>(Resource.Id.tvHolidayDate);
                        viewHolder.IvTransfer = convertView.FindViewById<ImageView>(Resource.Id.ivTransfer);

                        convertView.Tag = viewHolder;
                    }
                    else
                    {
                        viewHolder = convertView.Tag as PublicHolidayViewHolder;
                    }

                    // ItemTypeCurrent never reaches this switch, because closest events have
                    // already returned above.
                    switch (GetItemViewType(position))
                    {
                        case ItemTypePassed:
                            // SetDateColor changes the recycled row's background in place. Every
                            // type that reaches here sets both colour and label, so no stale value
                            // is left from an earlier row.
                            SetDateColor(viewHolder.LlDayCounter.Background, Resource.Color.passed_color);
                            viewHolder.TvSince.Text = "SINCE";
                            break;
                        case ItemTypeRegional:
                            SetDateColor(viewHolder.LlDayCounter.Background, Resource.Color.public_holiday_regional_color);
                            viewHolder.TvSince.Text = "UNTIL";
                            break;
                        case ItemTypeCurrentYear:
                            SetDateColor(viewHolder.LlDayCounter.Background, Resource.Color.holiday_list_current_year);
                            viewHolder.TvSince.Text = "UNTIL";
                            break;
                        case ItemTypeFutureYear:
                            SetDateColor(viewHolder.LlDayCounter.Background, Resource.Color.holiday_list_next_year);
                            viewHolder.TvSince.Text = "UNTIL";
                            break;
                        default:
                            break;
                    }

                    if (data.Transferred)
                    {
                        viewHolder.IvTransfer.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // Invisible keeps the icon's space in the row, so title and date stay in
                        // place whether or not the holiday was transferred.
                        viewHolder.IvTransfer.Visibility = ViewStates.Invisible;
                    }

                    viewHolder.TvDayCounter.Text = data.DayCounter;
                    viewHolder.TvHolidayTitle.Text = data.Name;
                    viewHolder.TvHolidayDate.Text = data.FormattedDate;

                    return convertView;
                }
            }
        }

        /// <summary>
        /// The list keeps a separate pool of reusable views for each type, and this count covers
        /// ids 0 to 4.
        /// </summary>
        public override int ViewTypeCount
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Order decides ties. A passed holiday that is also the closest event counts as passed,
        /// and an upcoming regional holiday in the current year counts as regional. An item with
        /// none of these flags falls back to passed.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var publicHoliday = _publicHolidays[position];

            if (publicHoliday.IsPassed)
                return ItemTypePassed;

            if (publicHoliday.IsClosestEvent)
                return ItemTypeCurrent;

            if (publicHoliday.Regional)
                return ItemTypeRegional;

            if (publicHoliday.IsInCurrentYear)
                return ItemTypeCurrentYear;

            if (publicHoliday.IsInFutureYear)
                return ItemTypeFutureYear;

            return ItemTypePassed;
        }

        /// <summary>
        /// Mutate makes this drawable's state its own, so the colour change does not reach other
        /// rows whose backgrounds share the same drawable state. The color argument is a resource
        /// id resolved through ContextCompat. Drawables other than shape, gradient or colour are
        /// left unchanged.
        /// </summary>
        private void SetDateColor(Drawable d, int color)
        {
            d.Mutate();

            if (d is ShapeDrawable)
                ((ShapeDrawable)d).Paint.Color = new Android.Graphics.Color(ContextCompat.GetColor(_baseActivity, color));
            else if (d is GradientDrawable)
                ((GradientDrawable) d).SetColor(new Android.Graphics.Color(ContextCompat.GetColor(_baseActivity, color)));
            else if (d is ColorDrawable)
                ((ColorDrawable) d).Color = new Android.Graphics.Color(ContextCompat.GetColor(_baseActivity, color));
        }

        /// <summary>
        /// It derives from Java.Lang.Object so that it can be stored in a view's Tag and found
        /// again when that view is recycled.
        /// </summary>
        private class PublicHolidayViewHolder : Java.Lang.Object
        {
            public LinearLayout LlDayCounter;
            public TextView TvSince;
            public TextView TvDayCounter;
            public TextView TvHolidayTitle;
            public TextView TvHolidayDate;
            public ImageView IvTransfer;
        }
    }
}

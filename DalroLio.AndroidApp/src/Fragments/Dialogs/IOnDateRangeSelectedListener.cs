/*
 * Callback for a chosen date range, given as separate day, month and year values.
 */
namespace DalroLio.AndroidApp.Fragments.Dialogs
{
    public interface IOnDateRangeSelectedListener
    {
        void OnDateRangeSelected(int startDay, int startMonth, int startYear, int endDay, int endMonth, int endYear);
    }
}

/*
 * Decides whether a dotted numeric version string is newer than the current one.
 */
namespace DalroLio.Core.BusinessLayer.Helper
{
    public static class DalroLioVersionHelper
    {
        public static bool IsUpdateAvailable(string latest, string current)
        {
            var latests = latest.Split('.');
            var currents = current.Split('.');

            // Compares numeric segments from the left and stops at the first difference. With
            // latest "1.10" and current "1.9", the second segment gives 9 < 10, so the result is
            // true. Unequal segment counts, a non-numeric segment or equal versions all give
            // false.
            if (latests != null && currents != null && latests.Length == currents.Length)
            {
                for (var i = 0; i < currents.Length; i++)
                {
                    if (!(int.TryParse(currents[i], out var outCurrent) && int.TryParse(latests[i], out var outLatest)))
                        return false;

                    if (outCurrent < outLatest)
                        return true;

                    if (outCurrent > outLatest)
                        return false;
                }
            }

            return false;
        }
    }
}

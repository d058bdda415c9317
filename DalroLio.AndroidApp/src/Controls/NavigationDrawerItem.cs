
/*
 * Plain data holder pairing a drawer entry's label with the resource id of its icon.
 */
namespace DalroLio.AndroidApp.Controls
{
    public class NavigationDrawerItem
    {
        public string DrawerItemName { get; set; }
        public int DrawerIconResource { get; set; }

        public NavigationDrawerItem(string name, int resource)
        {
            DrawerItemName = name;
            DrawerIconResource = resource;
        }
    }
}

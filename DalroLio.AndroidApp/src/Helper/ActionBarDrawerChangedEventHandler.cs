/*
 * Handler signature for action bar drawer change events, with the sender and event args.
 */
namespace DalroLio.AndroidApp.Helper
{
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);
}

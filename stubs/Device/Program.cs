// The host's part: boots the app on the Android stand-in and takes typed commands, one a line,
// printing the screen after each.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.StandIn;

public static class Program
{
    private const string Help = @"commands:
  tap <id or text>              tap a view, list row or tab (<id> @ <row text>: a view in that row)
  type <id or hint> = <text>    type into a text field
  done <id or hint>             press the keyboard's Done key in a text field
  choose <id> = <item>          choose a spinner or list item, or a suggestion under a text field
  date [<picker id> =] <date>   set a date picker (yyyy-mm-dd) or the time dialog (hh:mm)
  press <button or item>        press a button of the dialog on top
  menu <item>                   open a toolbar or popup menu item (""menu up"": the home button)
  back                          the Back key (from another app: back to the app)
  swipe left|right              next or previous page of a pager
  push key=value; key=value     deliver a push message with this data
  notification <text>           tap a notification (or one of its buttons)
  finger ok|fail                answer the fingerprint prompt
  photo <file>                  the camera or gallery the app opened answers with this picture
  screen | wait | restart | reset | quit";

    private static string _data;
    private static Device _device;

    public static void Main(string[] args)
    {
        _data = Path.Combine(AppContext.BaseDirectory, "device-data");
        Boot(args.Contains("--reset"));
        Console.Write(_device.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            if (line == "quit" || line == "exit") break;
            try
            {
                if (!Run(line)) Console.WriteLine(Help);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.Write(_device.Screen());
        }
        _device.Dispose();
    }

    private static void Boot(bool fresh)
    {
        _device?.Background();
        _device?.Dispose();
        if (fresh && Directory.Exists(_data)) Directory.Delete(_data, true);
        _device = new Device(Assembly.Load("DalroLio.AndroidApp"), _data);
        _device.Start();
    }

    private static bool Run(string line)
    {
        var space = line.IndexOf(' ');
        var command = space < 0 ? line : line.Substring(0, space);
        var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        var parts = rest.Split(" = ", 2);
        switch (command)
        {
            case "tap": _device.Tap(rest); break;
            case "type" when parts.Length == 2: _device.Type(parts[0], parts[1]); break;
            case "done": _device.Done(rest); break;
            case "choose" when parts.Length == 2: _device.Choose(parts[0], parts[1]); break;
            case "date":
                _device.SetDate(parts.Length == 2 ? parts[0] : null, DateTime.Parse(parts[parts.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "press": _device.Press(rest); break;
            case "menu": _device.Menu(rest); break;
            case "back": _device.Back(); break;
            case "swipe": _device.Swipe(rest != "right"); break;
            case "push":
                _device.Push(rest.Split(';').Select(p => p.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0].Trim(), p => p[1].Trim()));
                break;
            case "notification": _device.OpenNotification(rest); break;
            case "finger": _device.Fingerprint(rest != "fail"); break;
            case "photo": _device.Photo(rest); break;
            case "wait": _device.WaitIdle(); break;
            case "screen": break;
            case "restart": Boot(false); return true;
            case "reset": Boot(true); return true;
            default: return false;
        }
        return true;
    }
}

// The host's part: boots the app on the Android stand-in and takes typed commands.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}

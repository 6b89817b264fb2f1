// Stand-in for the phone's vibration plug-in: there is no vibrator here, so each request is written
// to standard output.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        System.Console.WriteLine("vibrate " + milliseconds + " ms");
    }
}

// The example host: does Unity's part for the scripts. It loads the first scene, then reads
// commands from standard input, one a line, until it ends (see the README).
public static class Program
{
    public static void Main()
    {
        Host.Launch();
        string line;
        while ((line = System.Console.ReadLine()) != null)
            Host.Run(line);
        UnityEngine.PlayerPrefs.Save();
    }
}

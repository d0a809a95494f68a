// Stand-in for update.exe, the outside installer in the update package that 079 starts with
// "<appPath>" "<appPath>\<appName>" "<update folder>": the real one installs the package into
// appPath; this one writes into <appPath>\update.log that it ran, from where and with what.
using System;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        File.AppendAllText(Path.Combine(args[0], "update.log"),
            AppDomain.CurrentDomain.BaseDirectory + Environment.NewLine + string.Join(Environment.NewLine, args) + Environment.NewLine);
    }
}

// Stand-in for the product's launcher (breaklauncher.exe), NOT the real thing.
// The program starts it as "breaklauncher.exe -notify -<language>" (toast.cs);
// this stand-in only prints its arguments and appends them to breaklauncher.log
// in its own folder.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string sLine = string.Join(" ", args);
		Console.WriteLine(sLine);
		File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "breaklauncher.log"), sLine + Environment.NewLine);
	}
}

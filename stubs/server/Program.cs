// Stand-in for the vendor's servers, NOT the real thing: runs StubServer until killed.
// Usage: server.exe <port> <data folder>
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		new StubServer(int.Parse(args[0]), args[1]).Start();
		Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}

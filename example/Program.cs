using System;
using System.IO;

// dotnet run --project example -- FILE: plays the commands in FILE, or from standard input.
public static class Program {
	public static void Main(string[] args) {
		Host.Start(Console.Out);
		Host.Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
	}
}

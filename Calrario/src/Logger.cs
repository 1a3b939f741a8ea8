/*
 * Console logging helpers whose calls are removed at compile time unless DEBUG is defined. None of
 * these methods consult logLevel or the level constants.
 */
using System;
using System.Diagnostics;

public class Logger
{
	public const int SPECIAL = 5, VERBOSE = 1, DEBUG = 2, ERROR = 3, NONE = 4;
	public static int logLevel = VERBOSE;

	[Conditional("DEBUG")]
	public static void Log(Object message)
	{
		Console.WriteLine(message.ToString());
	}

	[Conditional("DEBUG")]
	public static void LogErr(Object message)
	{
		Console.Error.WriteLine(message.ToString());
	}

	[Conditional("DEBUG")]
	public static void LogVerbose(Object message)
	{
		Console.WriteLine(message.ToString());
	}

	[Conditional("DEBUG")]
	public static void LogSpecial(Object message)
	{
		Console.WriteLine(message.ToString());
	}
}

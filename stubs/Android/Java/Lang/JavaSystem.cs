// Stand-in for java.lang.System (Java.Lang.JavaSystem): ending the process.
using System;

namespace Java.Lang
{
    public static partial class JavaSystem
    {
        /// <summary>How the process ends; the stand-in's host may replace it to stay alive.</summary>
        public static Action<int> Halt = global::System.Environment.Exit;

        public static void Exit(int status) => Halt(status);
    }
}

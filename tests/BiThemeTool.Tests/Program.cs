using System;
using System.Runtime.InteropServices;

namespace BiThemeTool.Tests
{
    /// <summary>
    /// Runs the tests and leaves at once: Mono can crash while it shuts down under the work that
    /// the xunit runner queues after a run, which would turn a green run red.
    /// </summary>
    internal static class Program
    {
        [DllImport("libc")]
        private static extern void _exit(int status);

        public static int Main(string[] args)
        {
            int result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            Console.Error.Flush();
            _exit(result);
            return result;
        }
    }
}

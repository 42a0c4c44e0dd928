using System;

namespace Renbedor.DevTools.Classes.Util
{
    /// <summary>
    /// Writes each line, with its level, to the console.
    /// </summary>
    public static class Log
    {
        public static void Info(string message) => Write("INFO", message);

        public static void Error(string message) => Write("ERROR", message);

        public static void Error(Exception exception, string message) => Write("ERROR", $"{message} {exception}".Trim());

        private static void Write(string level, string message) => Console.WriteLine($"[{level}] {message}");
    }
}

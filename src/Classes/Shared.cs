/*
 * Holds process-wide mutable state: current file, directory, password and a cancellation flag.
 */
namespace OneZip.Classes
{
    public static class Shared
    {
        public static string File = string.Empty;
        public static string Directory = string.Empty;
        public static string Password = string.Empty;
        public static bool CancelOperation = false;
    }
}

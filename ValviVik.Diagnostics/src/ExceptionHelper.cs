using System;

namespace ValviVik.Diagnostics
{
    /// <summary>
    /// Tells the interactive user about an exception the calling code is about to rethrow.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Writes the caption, then every exception of the chain (type, message), then the
        /// innermost stack trace to the error output.
        /// </summary>
        public static void ShowException(Exception ex, string caption)
        {
            Console.Error.WriteLine(caption);
            Exception last = ex;
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                Console.Error.WriteLine("  {0}: {1}", e.GetType().FullName, e.Message);
                last = e;
            }
            if (last != null && !string.IsNullOrEmpty(last.StackTrace))
                Console.Error.WriteLine(last.StackTrace);
        }
    }
}

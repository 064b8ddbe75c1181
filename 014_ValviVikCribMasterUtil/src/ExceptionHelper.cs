using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Reaches the exception at the bottom of an InnerException chain (the one that started it).
    /// </summary>
    public static class ExceptionHelper
    {
        public static Exception GetInnermostException(this Exception e)
        {
            while (e != null && e.InnerException != null)
                e = e.InnerException;
            return e;
        }

        public static string GetInnermostMessage(this Exception e)
        {
            Exception innermost = GetInnermostException(e);
            return innermost == null ? string.Empty : innermost.Message;
        }
    }
}

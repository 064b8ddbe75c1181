using System;

namespace Csla.WORMapper
{
    /// <summary>
    /// Helper class for easily wrapping a C# using clause to automatically
    /// suspend Csla core rules processing.
    /// </summary>
    public class RuleSuspender : IDisposable
    {
        /// <summary>
        /// A single static counter shared by every instance and thread. Nested using blocks keep
        /// rules suspended until the outermost one is disposed.
        /// </summary>
        private static int ruleSuspendedCounter = 0;

        /// <summary>
        /// Suspends Csla core BusinessRules processing.
        /// </summary>
        public RuleSuspender()
        {
            ruleSuspendedCounter++;
        }

        /// <summary>
        /// Returns true if Csla core ruleprocessing is suspended, false otherwise.
        /// </summary>
        public static bool RulesSuspended()
        {
            return (ruleSuspendedCounter > 0);
        }

        /// <summary> 
        /// Reactivates rule processing. 
        /// </summary> 
        public void Dispose()
        {
            ruleSuspendedCounter--;
        }
    }
}

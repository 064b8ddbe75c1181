using System;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// The command line of the running program: switches such as "-INIPATH" and the arguments
    /// that follow them ("-INIPATH c:\x.ini"). Switches match without regard to case.
    /// </summary>
    public class CommandLineParser
    {
        private static CommandLineParser _global;
        private readonly string[] _args;

        public CommandLineParser(string[] args)
        {
            _args = args ?? new string[0];
        }

        /// <summary>
        /// The command line this process was started with (the program path left out).
        /// </summary>
        public static CommandLineParser Global
        {
            get
            {
                if (_global == null)
                {
                    string[] all = Environment.GetCommandLineArgs();
                    string[] args = new string[Math.Max(0, all.Length - 1)];
                    Array.Copy(all, 1, args, 0, args.Length);
                    _global = new CommandLineParser(args);
                }
                return _global;
            }
        }

        public bool HasSwitch(string name)
        {
            return IndexOf(name) >= 0;
        }

        /// <summary>
        /// The index-th argument after the switch, or defaultValue when the switch is missing or
        /// is not followed by that many arguments (the next switch ends its arguments).
        /// </summary>
        public string GetSafeArgument(string name, int index, string defaultValue)
        {
            int position = IndexOf(name);
            if (position < 0)
                return defaultValue;
            int argument = position + 1 + index;
            if (argument >= _args.Length || _args[argument].StartsWith("-"))
                return defaultValue;
            for (int i = position + 1; i < argument; i++)
                if (_args[i].StartsWith("-"))
                    return defaultValue;
            return _args[argument];
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < _args.Length; i++)
                if (string.Equals(_args[i], name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }
    }
}

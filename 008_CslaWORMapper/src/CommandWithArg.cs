/*
 * Follows the same data-portal command pattern as Command, extended to carry one, two or three
 * arguments. The one-argument class builds V through CreateCommand, which sets the key and first
 * argument. The two- and three-argument classes reuse CreateCommand and then set _arg2 and _arg3
 * before running the command. Each Execute returns the _result field written by V's
 * DataPortal_Execute override, read from the instance the portal returns.
 */
using System;

namespace Csla.WORMapper
{
    /// <summary>
    /// Suport base for a custom CSLA Command with one argument
    /// </summary>
    [Serializable()]
    public abstract class CommandWithArg<T, V, A>: CommandBase
        where V: CommandWithArg<T, V, A>
    {
        protected A _arg;
        protected T _result;
        protected string _databaseKey;

        /// <summary>
        /// Leaves _arg at its type default; CreateCommand sets it after construction.
        /// </summary>
        protected CommandWithArg() 
        {
            _databaseKey = "Base";
        }

        protected CommandWithArg(A arg) :
            this("Base", arg)
        {
        }

        protected CommandWithArg(string databaseKey, A arg)
        {
            _arg = arg;
            this._databaseKey = databaseKey;
        }

        public static T Execute(A arg)
        {
            return Execute("Base", arg);
        }


        public static T Execute(string databaseKey, A arg)
        {
            V command = CreateCommand(databaseKey, arg);
            V result = DataPortal.Execute<V>(command);
            return result._result;
        }

        /// <summary>
        /// Shared by the derived classes' Execute overloads so V is created and keyed the same way;
        /// V needs a parameterless constructor for Activator.CreateInstance.
        /// </summary>
        protected static V CreateCommand(string databaseKey, A arg)
        {
            V result = Activator.CreateInstance<V>();
            result._databaseKey = databaseKey;
            result._arg = arg;
            return result;
        }


        protected override void DataPortal_Execute()
        {
            throw new NotImplementedException("Method DataPortal_Execute() must be implemented in derived class");
        }
    }

    [Serializable()]
    public abstract class CommandWithArg<T, V, A, A2> : CommandWithArg<T, V, A>
        where V : CommandWithArg<T, V, A, A2>
    {
        protected A2 _arg2 = default(A2);
        public A2 Argument2
        {
            get { return _arg2; }
            protected set { _arg2 = value; }
        }

        public static T Execute(A arg, A2 arg2)
        {
            return Execute(arg, arg2, "Base");
        }


        /// <summary>
        /// Here the database key comes last, unlike the one-argument Execute(string databaseKey, A
        /// arg) where it comes first.
        /// </summary>
        public static T Execute(A arg, A2 arg2, string databaseKey)
        {
            V command = CreateCommand(databaseKey, arg);
            command._arg2 = arg2;
            V result = DataPortal.Execute<V>(command);
            return result._result;
        }
    }

    [Serializable()]
    public abstract class CommandWithArg<T, V, A, A2, A3> : CommandWithArg<T, V, A, A2>
        where V : CommandWithArg<T, V, A, A2, A3>
    {
        protected A3 _arg3 = default(A3);
        public A3 Argument3
        {
            get { return _arg3; }
            protected set { _arg3 = value; }
        }

        public static T Execute(A arg, A2 arg2, A3 arg3)
        {
            return Execute(arg, arg2, arg3, "Base");
        }
        /// <summary>
        /// Keeps the same key-last order as the two-argument overload.
        /// </summary>
        public static T Execute(A arg, A2 arg2, A3 arg3, string databaseKey)
        {
            V command = CreateCommand(databaseKey, arg);
            command._arg2 = arg2;
            command._arg3 = arg3;
            V result = DataPortal.Execute<V>(command);
            return result._result;
        }
    }
}

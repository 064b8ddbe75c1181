using System;
using System.ComponentModel;
using Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    /// <summary>
    /// Base type for a CSLA .NET command object that
    /// implements the server-side Execute() method.
    /// </summary>
    /// <typeparam name="T">
    /// Type of the command object itself.
    /// </typeparam>
    /// <typeparam name="V">
    /// Type of the single argument.
    /// </typeparam>
    [Serializable]
    public class TransactionalCommand<T,V> : CommandBase, IExecuteInTransaction, ICloneable where T : TransactionalCommand<T,V>
    {
        /// <summary>
        /// The single Argument object.
        /// </summary>
        protected V _arg;

        /// <summary>
        /// The Database Key if a custom command.
        /// </summary>
        protected string _databaseKey;

        /// <summary>
        /// Constructor
        /// </summary>
        protected TransactionalCommand()
            : this("Base")
        {
        }

        /// <summary>
        /// This defaults to true, so DataPortal_Execute opens a transaction unless a subclass or
        /// caller turns it off.
        /// </summary>
        bool _autoBeginTrans = true;
        /// <summary>
        /// Whether a transaction is automatically opened.
        /// </summary>
        /// <remarks>
        /// If false, a transaction is not opened. DataHelper.Transaction must be used if a transaction is required.
        /// </remarks>
        public virtual bool AutoBeginTrans
        {
            get { return _autoBeginTrans; }
            set { _autoBeginTrans = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="databaseKey">
        /// Database key used for transaction.
        /// </param>
        protected TransactionalCommand(string databaseKey)
        {

            _databaseKey = databaseKey;
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">Argument object.</param>
        /// <returns>The Argument object as modifed on the server-side.</returns>
        public static V Execute(V arg)
        {
            return Execute(arg, "Base");
        }

        /// <summary>
        /// Gets the single argument supplied on creation.
        /// </summary>
        public V Argument
        {
            get { return _arg; }
            protected set { _arg = value; }
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">Argument object.</param>
        /// <param name="databaseKey">Species the database key to use.</param>
        /// <returns>The Argument object as modifed on the server-side.</returns>
        public static V Execute(V arg, string databaseKey)
        {
            T cmd = CreateCommand(arg, databaseKey);
            // The command makes a round trip through the data portal. The returned copy's argument
            // is handed back, not the caller's original object.
            return DataPortal.Execute<T>(cmd)._arg;
        }

        /// <summary>
        /// Creates a command
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="databaseKey"></param>
        /// <returns></returns>
        public static T CreateCommand(V arg, string databaseKey)
        {
            // T must have a public parameterless constructor, or CreateInstance throws at run
            // time.
            T cmd = Activator.CreateInstance<T>();
            cmd._arg = arg;
            cmd._databaseKey = databaseKey;
            return cmd;
        }

        /// <summary>
        /// Method called by Csla.DataPortal
        /// on the server in order to run the command code.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            // Runs the overridable Execute inside a transaction for _databaseKey. AutoBeginTrans
            // decides whether the transaction is opened automatically.
            TransactionContext.ExecuteInTransaction(_databaseKey, Execute, AutoBeginTrans);
        }

        /// <summary>
        /// This method is overridden into order to add data portal code contained in the derived class.
        /// 
        /// </summary>
        /// <example>
        /// <code>
        ///         protected override void Execute(TransactionContext context)
        ///         {
        ///           // code here gets called by protected override void DataPortal_Execute()
        ///           // code has direct access to the private members of the business object
        ///           // code has direct access to all the private members of this command object
        ///         }
        /// </code>
        /// </example>
        /// <param name="context">Acceess to the transaction context for this data portal command.</param>
        protected virtual void Execute(TransactionContext context)
        {
            // Subclasses must override this. If they do not, every data portal call fails with
            // this exception.
            throw new NotImplementedException("Method Execute() must be implemented in derived class");
        }

        /// <summary>
        /// The interface entry point forwards to the protected virtual method, so the override runs
        /// in the transaction.
        /// </summary>
        void IExecuteInTransaction.Execute(TransactionContext transaction)
        {
            Execute(transaction);
        }

        object ICloneable.Clone()
        {
            return GetClone();
        }

        /// <summary>
        /// Creates a clone of the object.
        /// </summary>
        /// <returns>
        /// A new object containing the exact data of the original object.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual object GetClone()
        {
            // Cloning goes through the CSLA object cloner, so any subclass fields must be
            // serializable.
            return Core.ObjectCloner.Clone(this);
        }
    }

    /// <summary>
    /// Base type for a CSLA .NET command object that
    /// implements the server-side Execute() method.
    /// </summary>
    /// <typeparam name="T">
    /// Type of the command object itself.
    /// </typeparam>
    /// <typeparam name="V">
    /// Type of the first argument.
    /// </typeparam>
    /// <typeparam name="V2">
    /// Type of the second argument.
    /// </typeparam>
    [Serializable]
    public class TransactionalCommand<T,V,V2> : TransactionalCommand<T, V> where T : TransactionalCommand<T,V,V2>
    {
        /// <summary>
        /// Argument object.
        /// </summary>
        protected V2 _arg2;

        /// <summary>
        /// Gets the second argument supplied on creation.
        /// </summary>
        public V2 Argument2
        {
            get { return _arg2; }
            protected set { _arg2 = value; }
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">First argument object.</param>
        /// <param name="arg2">Second argument object.</param>
        /// <returns>The command object, including the modified argument objects.</returns>
        public static T Execute(V arg, V2 arg2)
        {
            // Unlike the one-argument form, this returns the whole command so that the caller can
            // read every argument.
            return Execute(arg, arg2, "Base");
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">First argument object.</param>
        /// <param name="arg2">Second argument object.</param>
        /// <param name="databaseKey">Specifies which datbase to use.</param>
        /// <returns>The command object, including the modified argument objects.</returns>
        public static T Execute(V arg, V2 arg2, string databaseKey)
        {
            T cmd =CreateCommand(arg, databaseKey);
            // _arg2 is set after the base CreateCommand, which fills only the first argument and
            // the key.
            cmd._arg2 = arg2;
            return DataPortal.Execute<T>(cmd);
        }

       /// <summary>
        /// Creates a command
        /// </summary>
        /// <param name="arg">First argument of command</param>
        /// <param name="arg2">Second argument of command</param>
        /// <param name="databaseKey">Database Key of command</param>
        /// <returns></returns>
        public static T CreateCommand(V arg, V2 arg2, string databaseKey)
        {
            T cmd = Activator.CreateInstance<T>();
            cmd._arg = arg;
            cmd._arg2 = arg2;
            cmd._databaseKey = databaseKey;
            return cmd;
        }

    }

    /// <summary>
    /// Base type for a CSLA .NET command object that
    /// implements the server-side Execute() method.
    /// </summary>
    /// <typeparam name="T">
    /// Type of the command object itself.
    /// </typeparam>
    /// <typeparam name="V">
    /// Type of the first argument.
    /// </typeparam>
    /// <typeparam name="V2">
    /// Type of the second argument.
    /// </typeparam>
    /// <typeparam name="V3">
    /// Type of the third argument.
    /// </typeparam>
   [Serializable]
    public class TransactionalCommand<T, V, V2, V3> : TransactionalCommand<T, V, V2>
        where T : TransactionalCommand<T, V, V2, V3>
    {
        /// <summary>
        /// Argument object.
        /// </summary>
        protected V3 _arg3;

        /// <summary>
        /// Gets the third argument supplied on creation.
        /// </summary>
        public V3 Argument3
        {
            get { return _arg3; }
            protected set { _arg3 = value; }
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">First argument object.</param>
        /// <param name="arg2">Second argument object.</param>
        /// <param name="arg3">Third argument object.</param>
        /// <returns>The command object, including the modified argument objects.</returns>
        public static T Execute(V arg, V2 arg2, V3 arg3)
        {
            return Execute(arg, arg2, arg3, "Base");
        }

        /// <summary>
        /// Static method to create and execute the command.
        /// </summary>
        /// <param name="arg">First argument object.</param>
        /// <param name="arg2">Second argument object.</param>
        /// <param name="arg3">Third argument object.</param>
        /// <param name="databaseKey">Specifies which database to use.</param>
        /// <returns>The command object, including the modified argument objects.</returns>
        public static T Execute(V arg, V2 arg2, V3 arg3, string databaseKey)
        {
            T cmd =CreateCommand(arg, arg2, arg3, databaseKey);
            return DataPortal.Execute<T>(cmd);
        }

        /// <summary>
        /// Creates a command
        /// </summary>
        /// <param name="arg">Argument 1</param>
        /// <param name="arg2">Argument 2</param>
        /// <param name="arg3">Argument 3</param>
        /// <param name="databaseKey">Database Key used</param>
        /// <returns></returns>
        public static T CreateCommand(V arg, V2 arg2, V3 arg3, string databaseKey)
        {
            // Call T.CreateCommand with arg and arg2
            T cmd = TransactionalCommand<T, V, V2>.CreateCommand(arg, arg2, databaseKey);
            // Then set arg3
            cmd._arg3 = arg3;
            return cmd;
        }

    }
}

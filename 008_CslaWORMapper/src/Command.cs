/*
 * Runs a typed command through the CSLA data portal: static Execute creates the derived type V,
 * sets its database key (default "Base"), passes it to DataPortal.Execute and returns _result,
 * which V's DataPortal_Execute override must fill.
 */
using System;
using Csla;

namespace Csla.WORMapper
{
    /// <summary>
    /// Suport base for a custom CSLA Command
    /// </summary>
    [Serializable()]
    public class Command<T, V>: CommandBase
        where V: Command<T, V>
    {
        protected T _result;
        protected string _databaseKey;

        protected Command()
            : this("Base")
        {
        }

        protected Command(string databaseKey)
        {
            this._databaseKey = databaseKey;
        }

        public static T Execute()
        {
            return Execute("Base");
        }


        public static T Execute(string databaseKey)
        {
            V command = Activator.CreateInstance<V>(); 
            command._databaseKey = databaseKey;
            V result = DataPortal.Execute<V>(command);
            // Read from the returned instance, which may differ from the one sent.
            return result._result;
        }


        protected override void DataPortal_Execute()
        {
            throw new NotImplementedException("Method DataPortal_Execute() must be implemented in derived class");
        }
    }
}

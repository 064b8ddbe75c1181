using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Schema
{
	/// <summary>
	/// no awareness transaction was passed or not
	/// </summary>
	delegate void SchemaChangeExecute(SchemaChangeProxy proxy, TransactionContext transaction);
}

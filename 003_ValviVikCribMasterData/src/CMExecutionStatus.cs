using System;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// The outcome of a command run over several records: a completion code ("9" when every record
	/// was done), how many were done, and the refusals, one per line.
	/// </summary>
	[Serializable]
	public class CMExecutionStatus
	{
		public string CompletionStatus { get; set; }

		public int? Result { get; set; }

		public string BrokenRules { get; set; }
	}
}

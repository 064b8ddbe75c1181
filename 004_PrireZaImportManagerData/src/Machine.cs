using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Wilson.ORMapper;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data
{
	#region Class: Machine
	// A machine of an import job: a ProStock (MachineType 1: drawers of slots) or a Toolbox (MachineType 2:
	// rows of coil positions). Its items (pItem) are laid out into it and written as staged bins (pStation).
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class Machine : PersistBase<Machine>, IObjectHelper
	{
		#region Methods: Public

		public Machine()
		{ }
		[System.ComponentModel.DataObjectField(true, true)]
		public int MachineID
		{
			get
			{ 
				return _machineID;
			}
			set
			{ 
				if (_machineID != value)
				{
					OnPropertyChanging("MachineID", _machineID, "_machineID");
					_machineID = value;
					OnPropertyChanged("MachineID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("JobID", -1)]
		public int JobID
		{
			get
			{ 
				return _jobID;
			}
			set
			{ 
				if (_jobID != value)
				{
					OnPropertyChanging("JobID", _jobID, "_jobID");
					_jobID = value;
					OnPropertyChanged("JobID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Name", 1)]
		public string MachineName
		{
			get
			{ 
				return _machineName;
			}
			set
			{ 
				if (_machineName != value)
				{
					OnPropertyChanging("MachineName", _machineName, "_machineName");
					_machineName = value;
					OnPropertyChanged("MachineName");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Type", 2)]
		public byte? MachineType
		{
			get
			{ 
				return _machineType;
			}
			set
			{ 
				if (_machineType != value)
				{
					OnPropertyChanging("MachineType", _machineType, "_machineType");
					_machineType = value;
					OnPropertyChanged("MachineType");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Crib", 3)]
		public short? CribNumber
		{
			get
			{ 
				return _cribNumber;
			}
			set
			{ 
				if (_cribNumber != value)
				{
					OnPropertyChanging("CribNumber", _cribNumber, "_cribNumber");
					_cribNumber = value;
					OnPropertyChanged("CribNumber");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Status", -1)]
		public byte? ProcessingStatus
		{
			get
			{ 
				return _processingStatus;
			}
			set
			{ 
				if (_processingStatus != value)
				{
					OnPropertyChanging("ProcessingStatus", _processingStatus, "_processingStatus");
					_processingStatus = value;
					OnPropertyChanged("ProcessingStatus");
				}
			}
		}
		public int StartingDrawerNo
		{
			get
			{ 
				return _startingDrawerNo;
			}
			set
			{ 
				if (_startingDrawerNo != value)
				{
					OnPropertyChanging("StartingDrawerNo", _startingDrawerNo, "_startingDrawerNo");
					_startingDrawerNo = value;
					OnPropertyChanged("StartingDrawerNo");
				}
			}
		}
		public int RowCount
		{
			get
			{ 
				return _rowCount;
			}
			set
			{ 
				if (_rowCount != value)
				{
					OnPropertyChanging("RowCount", _rowCount, "_rowCount");
					_rowCount = value;
					OnPropertyChanged("RowCount");
				}
			}
		}

		public override object GetPrimaryKeyValue() 
		{
			return _machineID;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_machineID";
		}

		#endregion
		#region Methods: Public - Layout

		/// <summary>Slots of a ProStock drawer unless the drawer is given another count.</summary>
		public const int DefaultDrawerSlots = 56;
		/// <summary>Coil positions of a Toolbox row (position 10 closes a row, as ToolboxAnalyzer reads bins).</summary>
		public const int ToolboxSlotsPerRow = 10;

		/// <summary>
		/// One drawer of a ProStock: its number, its slot count and, after DoTotals, the slots the
		/// assigned items use.
		/// </summary>
		[Serializable]
		public class Drawer
		{
			public int drawerNo { get; set; }
			public int SlotCount { get; set; }
			public int UsedSlots { get; set; }
			public int FreeSlots { get { return SlotCount - UsedSlots; } }
		}

		/// <summary>One bin of an item placed in the machine: drawer (or row) and first slot.</summary>
		[Serializable]
		public class Placement
		{
			public pItem Item { get; set; }
			public int DrawerNo { get; set; }
			public int Slot { get; set; }
		}

		[NonSerialized]
		private List<pItem> _itemAssignmentList;
		private List<Drawer> _drawerList;
		private List<Placement> _placements;

		/// <summary>The items staged for this machine, in ItemID order; read once per instance.</summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<pItem> ItemAssignmentList
		{
			get
			{
				if (_itemAssignmentList == null)
					_itemAssignmentList = new List<pItem>(pItem.GetList("MachineID = {0}", "ItemID", MachineID));
				return _itemAssignmentList;
			}
		}

		/// <summary>The drawers of a ProStock; null until GetDrawers fills a list or a caller sets one.</summary>
		public List<Drawer> DrawerList
		{
			get { return _drawerList; }
			set { _drawerList = value; }
		}

		/// <summary>Bins placed by the last DoTotals, DoItemAssignments or GetExistingToolboxConfiguration.</summary>
		[System.Web.Script.Serialization.ScriptIgnore]
		public List<Placement> Placements
		{
			get { return _placements ?? (_placements = new List<Placement>()); }
		}

		/// <summary>
		/// Adds to DrawerList as many drawers of DefaultDrawerSlots as the items' bins need (at least
		/// one), numbered upwards from StartingDrawerNo, then totals them.
		/// </summary>
		public void GetDrawers()
		{
			if (_drawerList == null)
				_drawerList = new List<Drawer>();

			int slotsNeeded = ItemAssignmentList.Sum(i => Math.Max(i.SlotSize, 0) * i.TotalBins);
			int count = Math.Max(1, (slotsNeeded + DefaultDrawerSlots - 1) / DefaultDrawerSlots);
			for (int i = 0; i < count; i++)
				_drawerList.Add(new Drawer { drawerNo = StartingDrawerNo + i, SlotCount = DefaultDrawerSlots });

			DoTotals();
		}

		/// <summary>Works out the slots each drawer uses with the items laid out in order.</summary>
		public void DoTotals()
		{
			string results;
			LayOutDrawers(out results);
		}

		/// <summary>
		/// Lays the items' bins out over the drawers, each bin whole in the first drawer with room,
		/// in item order. Returns false, with the reason per item in results, when a bin has no
		/// slot size or finds no drawer with room; true with the placed count otherwise. A Toolbox
		/// takes its items at their desired row and slot.
		/// </summary>
		public bool DoItemAssignments(out string results)
		{
			if (MachineType == 2)
			{
				GetExistingToolboxConfiguration();
				results = string.Format("{0} bins assigned to {1} rows", Placements.Count, RowCount);
				return true;
			}
			if (_drawerList == null)
			{
				_drawerList = new List<Drawer>();
				GetDrawers();
			}
			return LayOutDrawers(out results);
		}

		private bool LayOutDrawers(out string results)
		{
			StringBuilder failures = new StringBuilder();
			Placements.Clear();
			List<Drawer> drawers = _drawerList ?? new List<Drawer>();
			foreach (Drawer d in drawers)
				d.UsedSlots = 0;

			foreach (pItem item in ItemAssignmentList)
			{
				if (item.SlotSize <= 0)
				{
					failures.AppendLine(string.Format("Item {0}: no slot size", item.ItemNumber));
					continue;
				}
				int unplaced = 0;
				for (int bin = 0; bin < item.TotalBins; bin++)
				{
					Drawer d = drawers.FirstOrDefault(x => x.FreeSlots >= item.SlotSize);
					if (d == null)
					{
						unplaced++;
						continue;
					}
					Placements.Add(new Placement { Item = item, DrawerNo = d.drawerNo, Slot = d.UsedSlots + 1 });
					d.UsedSlots += item.SlotSize;
				}
				if (unplaced > 0)
					failures.AppendLine(string.Format("Item {0}: {1} of {2} bins do not fit", item.ItemNumber, unplaced, item.TotalBins));
			}

			results = failures.Length == 0
				? string.Format("{0} bins assigned to {1} drawers", Placements.Count, drawers.Count)
				: failures.ToString();
			return failures.Length == 0;
		}

		/// <summary>
		/// Places the Toolbox items at their desired row and slot; a Large or Dual coil (CoilType
		/// above 0) also takes the next slot. Rows run 1..RowCount, slots 1..ToolboxSlotsPerRow.
		/// </summary>
		public void GetExistingToolboxConfiguration()
		{
			Placements.Clear();
			foreach (pItem item in ItemAssignmentList)
			{
				if (item.DesiredRow < 1 || item.DesiredRow > RowCount || item.DesiredSlot < 1
					|| item.DesiredSlot + (item.CoilType > 0 ? 1 : 0) > ToolboxSlotsPerRow)
					continue;
				Placements.Add(new Placement { Item = item, DrawerNo = item.DesiredRow, Slot = item.DesiredSlot });
			}
		}

		/// <summary>
		/// Replaces the machine's staged bins (pStation rows with its MachineID) by one per placed
		/// bin: bin "drawer-slot" in crib CribNumber, with the item's quantities and price, and
		/// marks the machine processed.
		/// </summary>
		public void WritePendingRecords()
		{
			WritePendingRecordsCommand.Execute(this, DatabaseKey);
			ProcessingStatus = 1;
		}

		[Serializable]
		private class WritePendingRecordsCommand : TransactionalCommand<WritePendingRecordsCommand, Machine>
		{
			protected override void Execute(TransactionContext context)
			{
				foreach (pStation old in pStation.GetList("MachineID = {0}", string.Empty, _arg.MachineID))
					old.Delete(context);

				foreach (Placement p in _arg.Placements)
				{
					pStation s = pStation.Create();
					s.JobID = _arg.JobID;
					s.MachineID = _arg.MachineID;
					s.Crib = Convert.ToString(_arg.CribNumber);
					s.Bin = string.Format("{0}-{1}", p.DrawerNo, p.Slot);
					s.CribBin = string.Format("{0:00}-{1}", _arg.CribNumber, s.Bin);
					s.Item = p.Item.ItemNumber;
					s.BinType = "Normal";
					s.BinCapacity = p.Item.QtyPerBin.ToString();
					s.MinOrder = p.Item.MIN.ToString();
					s.Maximum = p.Item.MAX.ToString();
					s.OverrideIssuePrice = p.Item.IssuePrice.ToString(System.Globalization.CultureInfo.InvariantCulture);
					s.Update(context);
				}
			}
		}

		#endregion
		#region Methods: Protected - ObjectHelper

		object IObjectHelper.this[string memberName]
		{
			get
			{ 
				object returnValue;
				switch (memberName)
				{
					case "_machineID":
						returnValue = _machineID;
						break;
					case "_jobID":
						returnValue = _jobID;
						break;
					case "_machineName":
						returnValue = _machineName;
						break;
					case "_machineType":
						returnValue = _machineType;
						break;
					case "_cribNumber":
						returnValue = _cribNumber;
						break;
					case "_processingStatus":
						returnValue = _processingStatus;
						break;
					case "_startingDrawerNo":
						returnValue = _startingDrawerNo;
						break;
					case "_rowCount":
						returnValue = _rowCount;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_machineID":
						_machineID = (int)value;
						break;
					case "_jobID":
						_jobID = (int)value;
						break;
					case "_machineName":
						_machineName = (string)value;
						break;
					case "_machineType":
						_machineType = (byte?)value;
						break;
					case "_cribNumber":
						_cribNumber = (short?)value;
						break;
					case "_processingStatus":
						_processingStatus = (byte?)value;
						break;
					case "_startingDrawerNo":
						_startingDrawerNo = (int)value;
						break;
					case "_rowCount":
						_rowCount = (int)value;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Member Variables

		private int _machineID;

		private int _jobID;

		private string _machineName;

		private byte? _machineType;

		private short? _cribNumber;

		private byte? _processingStatus;

		private int _startingDrawerNo;

		private int _rowCount;

		#endregion
	} // End of Machine Class
	#endregion
} // end of namespace

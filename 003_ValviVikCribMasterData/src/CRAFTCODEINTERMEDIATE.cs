using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Csla.Validation;
using System.Collections;
using System.Data.SqlClient;
using Limits = ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	//** ========================================================================
	//** CraftCodeIntermediate
	//** ========================================================================	

	namespace Util
	{
		/// <summary>
		/// This CraftCodeIntermediate class combines a craft code with the item limit for that
		/// craft code (if there is one), so that a single bindable row exists for every craft code.
		/// It has no data portal methods of its own; the item limit it wraps is created through
		/// the item when a value is first entered.
		/// </summary>
		public class CraftCodeIntermediate : BusinessBase<CraftCodeIntermediate>, IItemLimit, Csla.WORMapper.Util.IDeferredDelete
		{
			/// <summary>
			/// This stays null until a limit exists for the craft code. Every UI member must handle
			/// null by returning an empty value rather than creating a limit.
			/// </summary>
			IItemLimit _itemLimit = null;

			string _code;
			string _description;

			IItemLimitParent _item;

			/// <summary>
			/// This is static, so it is shared by all instances. Entering a Days value changes the
			/// default offered for every later craft code.
			/// </summary>
			static int _DefaultInterval;

			/// <summary>
			/// Private constructor.  Instances are only created by the list merger when building
			/// the list of intermediates.
			/// </summary>
			/// 
			private CraftCodeIntermediate(IItemLimitParent item, CraftCode craftCode, IItemLimit itemLimit)
			{
				_item = item;
				_code = craftCode.CraftCodeMember;
				_description = craftCode.CraftDescription;

				_itemLimit = itemLimit;
			}

			/// <summary>
			/// Fetch Default value for interval between units issued
			/// </summary>
			public static int DefaultInterval
			{
				get
				{
					// Zero means not loaded yet, so it is read from the "Options" settings with a
					// fallback of 1. If someone sets 0, the next read loads it from settings
					// again.
					if (_DefaultInterval == 0)
						_DefaultInterval = GlobalSettingsCache.Get<int>("Options", "DefaultLimitInterval", 1);

					return _DefaultInterval;
				}
				set
				{
					_DefaultInterval = value;
				}
			}

			/// <summary>
			/// UI Member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Item Limit No", -1)]
			public int ItemLimitNo
			{
				get
				{
					if (_itemLimit != null)
					{
						return _itemLimit.ItemLimitNo;
					}
					else
					{
						// -1 means no limit row exists yet for this craft code.
						return -1;
					}
				}
			}

			/// <summary>
			/// UI Member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Craft Code", 0)]
			public string CraftCode
			{
				get
				{
					return _code;
				}
			}

			/// <summary>
			/// UI Member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
			public string Description
			{
				get
				{
					return _description;
				}
			}

			/// <summary>
			/// UI Member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Limit", 2)]
			public int? Limit
			{
				get
				{
					// A limit marked for deferred delete reads as empty, so a cleared row shows
					// blank until it is saved.
					if (_itemLimit != null
						&& !_itemLimit.DeferredDelete)
					{
						return _itemLimit.Limit;
					}
					else
					{
						return null;
					}
				}
				set
				{
					if (_itemLimit != null)
					{
						_itemLimit.Limit = value;
					}
					else if (value.HasValue)
					{
						// A null never creates a limit row. Only a real value does, so clearing an
						// empty row adds nothing to the item.
						CreateLimit();

						_itemLimit.Limit = value;
					}

					// both have to be null or both have to be not null
					if (value.HasValue && !Days.HasValue)
						Days = DefaultInterval;
					else if (!value.HasValue && Days.HasValue)
						Days = null;

					// if you unset the item limit, automatically unset the group option
					if (!value.HasValue && ItemLimitOption)
						ItemLimitOption = false;

					// The row is flagged for deletion once it holds no data, so it is removed on
					// save instead of being saved empty.
					if (_itemLimit != null)
						_itemLimit.DeferredDelete = !_itemLimit.HaveData;

					PropertyHasChanged("Limit");
				}
			}

			/// <summary>
			/// UI member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Day", 3)]
			public int? Days
			{
				get
				{
					if (_itemLimit != null
						&& !_itemLimit.DeferredDelete)
					{
						return _itemLimit.Days;
					}
					else
					{
						return null;
					}
				}
				set
				{
					if (_itemLimit != null)
					{
						_itemLimit.Days = value;
					}
					else if (value.HasValue)
					{
						CreateLimit();

						_itemLimit.Days = value;
					}

					// Default value the static property DefaultInterval
					if (value.HasValue)
						_DefaultInterval = value.Value;

					if (_itemLimit != null)
						_itemLimit.DeferredDelete = !_itemLimit.HaveData;
					PropertyHasChanged("Days");
				}
			}

			/// <summary>
			/// UI Member
			/// </summary>
			[ValviVik.CribMaster.Util.DisplayColumn("Group Limit", 4)]
			public bool ItemLimitOption
			{
				get
				{
					if (_itemLimit != null
						&& !_itemLimit.DeferredDelete)
					{
						return _itemLimit.ItemLimitOption;
					}
					else
					{
						return false;
					}
				}
				set
				{
					if (_itemLimit != null)
					{
						_itemLimit.ItemLimitOption = value;
					}
					else if (value)
					{
						CreateLimit();

						_itemLimit.ItemLimitOption = value;
					}

					if (_itemLimit != null)
						_itemLimit.DeferredDelete = !_itemLimit.HaveData;
					PropertyHasChanged("ItemLimitOption");
				}
			}

			bool IItemLimit.HaveData
			{
				get
				{
					return _itemLimit != null && _itemLimit.HaveData;
				}
			}

			public bool DeferredDelete
			{
				get
				{
					// With no limit row, this reports true so callers treat the row as nothing to
					// save.
					return _itemLimit == null || _itemLimit.DeferredDelete;
				}
				set 
				{
					if (_itemLimit != null)
						_itemLimit.DeferredDelete = value;
				}
			}

			public Csla.WORMapper.WORMapperBusinessListBase<EmployeeCraft> EmployeeCraftList
			{
				get 
				{ 
					if (_itemLimit != null)
						return _itemLimit.EmployeeCraftList;
					else
						return null;
				}
			}

			private static Csla.WORMapper.WORMapperBusinessListBase<EmployeeCraft> _empty = Csla.WORMapper.WORMapperBusinessListBase<EmployeeCraft>.Create();

			private void CreateLimit()
			{
				_itemLimit = _item.AddLimit(_code);
			}

			/// <summary>
			/// Add business rules, plus updating the rules used for the items limit table with the specific
			/// column names being used.
			/// </summary>
			protected override void AddBusinessRules()
			{
				base.AddBusinessRules();

				// Null passes the minimum checks. Pairing Limit with Days is enforced separately
				// by the Required rules.
				ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("Limit", 0));
				ValidationRules.AddRule<CraftCodeIntermediate>(CheckLimitRequired, "Limit");

				ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("Days", 0));
				ValidationRules.AddRule<CraftCodeIntermediate>(CheckDaysRequired, "Days");

				ValidationRules.AddRule<CraftCodeIntermediate>(GroupRequired, "ItemLimitOption");

				ValidationRules.AddDependentProperty("Limit", "ItemLimitOption");
				ValidationRules.AddDependentProperty("Days", "ItemLimitOption");
				// The final true makes the dependency run both ways, so editing either Limit or
				// Days re-checks the other's required rule.
				ValidationRules.AddDependentProperty("Limit", "Days", true);
			}

			protected static bool CheckDaysRequired(CraftCodeIntermediate target, Csla.Validation.RuleArgs e)
			{
				bool ret = true;

				if (target.Limit.HasValue && !target.Days.HasValue)
				{
					ret = CustomRules.ValueRequiredForNullableField<int>(target, e);
				}

				return ret;
			}

			protected static bool CheckLimitRequired(CraftCodeIntermediate target, Csla.Validation.RuleArgs e)
			{
				bool ret = true;

				if (!target.Limit.HasValue && target.Days.HasValue)
				{
					ret = CustomRules.ValueRequiredForNullableField<int>(target, e);
				}

				return ret;
			}

			protected static bool GroupRequired(CraftCodeIntermediate target, Csla.Validation.RuleArgs e)
			{
				bool ret = true;

				// The group check only applies when a real limit exists. It only fails when an
				// INVENTRY ancestor is found and that item has no ItemClass.
				if (target.ItemLimitOption
					&& target._itemLimit != null
					&& target._itemLimit.HaveData)
				{
					INVENTRY i = Csla.WORMapper.Internals.CslaHelper.GetAncestor(target, typeof(INVENTRY)) as INVENTRY;

					if (i != null && string.IsNullOrEmpty(i.ItemClass))
					{
						e.Description = string.Format("Item '{0}' does not have a group assigned to it", i.ItemNumber);
						ret = false;
					}
				}

				return ret;
			}

			/// <summary>
			/// Creates a list of craft intermediates, providing a list which represents the
			/// combined item limit list and the craft code list.  This is most necessary for getting
			/// a complete list even if there isn't a limit for every craft code in the item, and
			/// for providing a single place which is bindable for the controls.
			/// </summary>
			/// <param name="item"></param>
			/// <param name="craftCodes"></param>
			/// <returns></returns>
			public static List<CraftCodeIntermediate> GetList(IItemLimitParent item, IList<CraftCode> craftCodes)
			{
				return Util.CraftCodeIntermediate.GetList(item, craftCodes, string.Empty);
			}

			public static List<CraftCodeIntermediate> GetList(IItemLimitParent item, IList<CraftCode> craftCodes, string siteID)
			{
				IEnumerable<CraftCode> SortedCraftCodes;

				if (string.IsNullOrEmpty(siteID))
				{
					SortedCraftCodes = craftCodes;
				}
				else
				{
					// Craft codes are compared case-sensitively against the site ID. An empty site
					// ID keeps all codes.
					SortedCraftCodes = craftCodes.Where(c => string.Equals(siteID, c.CraftCodeSiteID));
				}

				return CraftCodeIntermediate.ListMerger.DoMerge(item, SortedCraftCodes);
			}
			
			/// <summary>
			/// ListMerger takes two sorted lists, and uses the merge functionality to turn
			/// them into a set of intermediates.  This is meant to be used only by the static
			/// method GetList.
			/// </summary>
			private class ListMerger : SimpleMergeEngine<CraftCode, IItemLimit>
			{
				IItemLimitParent _item;
				List<CraftCodeIntermediate> _list;

				public static List<CraftCodeIntermediate> DoMerge(IItemLimitParent item, IEnumerable<CraftCode> leftList)
				{
					// Both sides are sorted by the same key the comparer uses. The merge walks
					// both lists in step and would pair rows wrongly if either list were out of
					// order. Note that OrderBy compares by culture while string.Compare here is
					// also by culture, so the two agree.
					ListMerger merge = CreateMergeEngine<ListMerger>(
						leftList.OrderBy(x => x.CraftCodeMember), 
						item.GetLimitList().OrderBy(x => x.CraftCode),
						(x, y) => string.Compare(x.CraftCodeMember, y.CraftCode),
						null);

					merge._item = item;
					merge._list = new List<CraftCodeIntermediate>();

					merge.DoMerge();

					return merge._list;
				}

				protected override AdvanceFlag UnmatchedLeftItem(CraftCode leftItem)
				{
					_list.Add(new CraftCodeIntermediate(_item, leftItem, null));

					// Every craft code with no limit still gets a row, so the grid lists all
					// codes.
					return AdvanceFlag.left;
				}

				protected override AdvanceFlag MatchedItem(CraftCode leftItem, IItemLimit rightItem)
				{
					_list.Add(new CraftCodeIntermediate(_item, leftItem, rightItem));
					return AdvanceFlag.left | AdvanceFlag.right;
				}

				protected override AdvanceFlag UnmatchedRightItem(IItemLimit rightItem)
				{
					// we only want to display the limits for the current site,
					// so if this item limit isn't associated with the left item, then
					// we don't care about it.
					return AdvanceFlag.right;
				}
			}				
		}		
	}
}

#pragma warning disable 1591

namespace Csla.WORMapper.Validation
{
	using Csla.Core;
	using System.Collections.Specialized;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using Csla.Validation;

	/// <summary>
	/// This class contains information about all BusinessObjects in a 
	/// graph of BusinessObjects that have invalid property values.  
	/// </summary>
	public class BrokenObjectsCollection : System.Collections.Generic.List<BusinessBase>
	{
		/// <summary>
		/// Create a new BrokenObjectsCollection
		/// </summary>
		protected BrokenObjectsCollection() : base()
		{
		}

		#region Static Factory Methods

		/// <summary>
		/// Create a new BrokenObjectsCollection
		/// Collect the list of broken objects from root BO (target),
		/// using minimum severity level (minSeverity) as the criteria.
		/// </summary>
		/// <param name="target">The target of the operation.</param>
		/// <param name="minSeverity">The minimum severity.</param>
		public static BrokenObjectsCollection Create(object target, RuleSeverity minSeverity)
		{
			// Always returns a collection, empty when nothing qualifies or the target is null.
			BrokenObjectsCollection newCollection = new BrokenObjectsCollection();
			newCollection.MinSeverity = minSeverity;
			
			// The shared inspected set stops repeats when the graph contains cycles or shared
			// children.
			HybridDictionary inspectedObjects = new System.Collections.Specialized.HybridDictionary();
			newCollection.GetBrokenObjects(target, ref inspectedObjects);

			return newCollection;
		}

		#endregion

		/// <summary>
		/// Get the minimum severity for this collection.
		/// </summary>
		public RuleSeverity MinSeverity { get; protected set; }

		/// <summary>
		/// Adds the target and the objects it references to this collection
		/// when they have broken rules within the minimum severity.
		/// </summary>
		/// <param name="target">The target of the operation.</param>
		/// <param name="inspectedObjects">List of objects already checked</param>
		private void GetBrokenObjects(object target, ref HybridDictionary inspectedObjects)
		{
			// Null targets are skipped, and an object already seen is never walked again, so
			// cyclic parent/child references end the recursion.
			if ((target == null) || inspectedObjects.Contains(target)) return;

			if (target is IList)
			{
				//Checking for broken rules on a collection
				IList temp = (IList)target;
				// The list is marked as inspected before its items are walked, so an item that
				// points back to this list does not recurse into it again.
				inspectedObjects.Add(temp, null);
				// A valid collection can be skipped only when the caller asks for Error level,
				// because a valid collection may still hold Warning or Information rules.
				if (temp is IBusinessObjectCollection && 
					MinSeverity != RuleSeverity.Information && 
					MinSeverity != RuleSeverity.Warning &&
					((IBusinessObjectCollection)temp).IsValid)
				{
					//we don't need to check anything more, since all rules are valid,
					//and the caller does not need to know about broken rules with severity
					//(Warning, Information)
				}
				else
				{
					for (int i = 0; i < temp.Count; i++)
					{
						GetBrokenObjects(temp[i], ref inspectedObjects);
					}
				}
			}
			else if (target is BusinessBase)
			{
				//Checking for broken rules at one BO

				inspectedObjects.Add(target, null);

				// The object is recorded before its fields are walked, so a child that refers back
				// to its parent stops at the Contains check.
				BusinessBase BO = (BusinessBase)target;

				//if the BO is not valid, get its broken rules
				if (BO.IsValid == false || 
					(MinSeverity == RuleSeverity.Warning ||
					 MinSeverity == RuleSeverity.Information))
				{
					foreach (BrokenRule rule in BO.BrokenRulesCollection)
					{
						// Lower severity values are more severe here, so a rule counts when it is
						// at or more severe than MinSeverity.
						if (rule.Severity <= MinSeverity)
						{
							// The object is added once, no matter how many of its rules qualify.
							Add((BusinessBase)target);
							break;
						}
					}

					//Collect broken objects from child BOs
					FieldInfo[] fields = target.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
					foreach (FieldInfo fi in fields)
					{
						if ((typeof(IBusinessObject).IsAssignableFrom(fi.FieldType)) || typeof(IList).IsAssignableFrom(fi.FieldType))
						{
							GetBrokenObjects(fi.GetValue(target), ref inspectedObjects);
						}
					}

					// Children kept in managed properties are not in ordinary fields, so they are
					// reached through the field manager.
					Csla.WORMapper.IBusinessObject mapperBO = BO as Csla.WORMapper.IBusinessObject;
					if (mapperBO != null)
					{
						foreach (IPropertyInfo piData in mapperBO.ManagedPropertyTable.Values)
						{
							// FieldExists is checked first so that reading a property that was
							// never loaded does not create or load it.
							if (mapperBO.FieldManager.FieldExists(piData))
							{
								Csla.Core.FieldManager.IFieldData fieldData = mapperBO.FieldManager.GetFieldData(piData);
								if ((fieldData.Value is IBusinessObject) ||
									(fieldData.Value is IList))
								{
									GetBrokenObjects(fieldData.Value, ref inspectedObjects);
								}
							}
						}
					}
				}
			}
		}
	}
}

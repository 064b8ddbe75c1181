/*
 * Presents one attribute of a common item as a single bindable row by pairing an attribute
 * definition with its stored value. Definition fields such as name, type, range and list settings
 * are read straight through the AttributeDef, while value fields read and write through the
 * AttributeValue, which also supplies IsDirty. Create loads both objects and marks the row as a
 * child; Update later deletes or saves the stored value inside the caller's transaction. Three
 * validation rules check presence, type and range, and list membership. FormatValue and its
 * helpers turn the text into part, full, abbreviated or numeric forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Csla;
using Csla.Data;
using Csla.Validation;

using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;

using Csla.WORMapper;

namespace ValviVik.CribMaster.Data
{
	[Serializable]
	[DefaultSort("AttributeSequence", DefaultSortType.Ascending)]
	public class CommonItemAttributeValue : TransactionableObject<CommonItemAttributeValue>, IAttributeValue, IActiveRecord
	{
		private CommonItemAttributeValue() 
		{ 
			/* Require use of factory method */
			DisableIEditableObject = true;
		}

		#region Business Property

		protected override void DataPortal_Create()
		{

		}

		/// <summary>
		/// Loaded only by Create; every definition-backed property below dereferences it, so it
		/// must be loaded before any of them is read.
		/// </summary>
		private static readonly PropertyInfo<AttributeDef> AttributeDefObjectProperty = RegisterProperty<AttributeDef>(p => p.AttributeDefObject);
		public AttributeDef AttributeDefObject
		{
			get { return GetProperty<AttributeDef>(AttributeDefObjectProperty); }
		}
		public int AttributeDefNo {
			get { return AttributeDefObject.AttributeDefNo; }
		}

		#region DisplayColumn properties
		[DisplayColumn("Name", 0)]
		public string AttributeName {
			get { return AttributeDefObject.AttributeName; }
		}
		[DisplayColumn("Type", 2)]
		public byte? AttributeTypeNo {
			get { return AttributeDefObject.AttributeTypeNo; }
		}
		#endregion

		public decimal? AttributeMinValue {
			get { return AttributeDefObject.AttributeMinValue; }
		}
		public decimal? AttributeMaxValue {
			get { return AttributeDefObject.AttributeMaxValue; }
		}
		public bool ValueOptional {
			// A null flag counts as false, so the value is required unless the definition
			// explicitly allows it to be empty.
			get { return AttributeDefObject.ValueOptional.GetValueOrDefault(false); }
		}
		[DisplayColumn("Sequence", 3)]
		public byte? AttributeSequence {
			get { return AttributeDefObject.AttributeSequence; }
		}
		[DisplayColumn("Definition", 4)]
		public string AttributeDefinition {
			get { return AttributeDefObject.AttributeDefinition; }
		}
		[DisplayColumn("Comment" , 5)]
		public string AttributeComment {
			get { return AttributeDefObject.AttributeComments; }
		}
		public bool UseValueList {
			// A null flag counts as false, which turns the ValueIsInList check off.
			get { return AttributeDefObject.UseValueList.GetValueOrDefault(false); }
		}
		public bool? NonUnique {
			get { return AttributeDefObject.NonUnique; }
		}

		/// <summary>
		/// Loaded by Create and swapped for a fresh blank child in Update after a delete, so an
		/// instance read earlier may no longer be the current one.
		/// </summary>
		private static readonly PropertyInfo<AttributeValue> AttributeValueObjectProperty = RegisterProperty<AttributeValue>(p => p.AttributeValueObject);
		public AttributeValue AttributeValueObject
		{
			get { return GetProperty<AttributeValue>(AttributeValueObjectProperty); }
		}

		private static readonly PropertyInfo<int> AttributeValueNoProperty = RegisterProperty<int>(p => p.AttributeValueNo);
		public int AttributeValueNo {
			get { return AttributeValueObject.AttributeValueNo; }
		}

		#region DisplayColumn properties
		[DisplayColumn("Value", 1)]
		public string Value {
			get {
				return AttributeValueObject.CValue;
			}
			set {
				// string.Equals is an ordinal comparison, so only a real change, including a
				// change of case, writes through and calls PropertyHasChanged.
				if (!string.Equals(AttributeValueObject.CValue, value))
				{
					AttributeValueObject.CValue = value;
					PropertyHasChanged("Value");
				}
			}
		}
		#endregion

		[Browsable(false)]
		public decimal? FValue {
			get { return AttributeValueObject.FValue; }
			// Written by ValidateValue with the numeric equivalent parsed from the text.
			internal set { AttributeValueObject.FValue = value; }
		}
		[Browsable(false)]
		public bool? OvrFValue {
			get { return AttributeValueObject.OvrFValue; }
			internal set { AttributeValueObject.OvrFValue = value; }
		}
		public int? AttributeCINo {
			get { return AttributeValueObject.AttributeCINo; }
			internal set { AttributeValueObject.AttributeCINo = value; }
		}


		private static readonly PropertyInfo<bool> IsOrphanProperty = RegisterProperty<bool>(c => c.IsOrphan);
		/// <summary>
		/// An orphan is exempt from the required-value check and reports itself as inactive through
		/// IActiveRecord.
		/// </summary>
		public bool IsOrphan
		{
			get { return GetProperty<bool>(IsOrphanProperty); }
			protected internal set { SetProperty<bool>(IsOrphanProperty, value); }
		}

		#endregion

		/// <summary>
		/// Builds a child row from a definition and an optional stored value; when y is null, a
		/// blank AttributeValue is created for CINo and the definition number. Rules are checked at
		/// once only when the value has no CI number (null or 0), so such rows show broken rules
		/// immediately; rows already tied to a CI are not checked here.
		/// </summary>
		public static CommonItemAttributeValue Create(AttributeDef ad, AttributeValue y, bool isOrphan, int? CINo)
		{
			CommonItemAttributeValue attributeValue = TransactionableObject<CommonItemAttributeValue>.Create();

			attributeValue.LoadProperty(AttributeDefObjectProperty, ad);
			if (y == null) y = AttributeValue.CreateChild(CINo, ad.AttributeDefNo);
			attributeValue.LoadProperty(AttributeValueObjectProperty, y);

			bool bNewOrphan = y.AttributeCINo.GetValueOrDefault(0) == 0;

			attributeValue.MarkAsChild();

			if(bNewOrphan) attributeValue.ValidationRules.CheckRules();

			return attributeValue;
		}

		/// <summary>
		/// Dirty state comes only from the wrapped value, so the row's own properties such as
		/// IsOrphan do not count toward it.
		/// </summary>
		public override bool IsDirty {
			get { return AttributeValueObject.IsDirty; }
		}

		internal void Update(TransactionContext transaction, CommonItem parent)
		{
			
			// A saved row that is deleted or whose text was cleared removes its stored value,
			// which is then replaced by a blank child for the same CI and definition so the row
			// stays usable. IsNew is the row's own flag, so a row not yet saved always takes the
			// update branch.
			if ((IsDeleted || string.IsNullOrEmpty(Value)) && !base.IsNew)
			{
				AttributeValueObject.Delete(transaction);
				LoadProperty(AttributeValueObjectProperty, AttributeValue.CreateChild(AttributeCINo, AttributeDefNo));
			}
			else
			{
				AttributeValueObject.Update(transaction);
			}

			// Marks the row as saved, so a later Update with cleared text takes the delete path.
			MarkOld();
		}

		public string GetAbbreviation()
		{
			if (!string.IsNullOrEmpty(Value))
			{
				// Matches a list entry by definition number and exact text and returns the
				// abbreviation of the first match.
				AttributeValueList avl = AttributeValueList.GetFirst("AVLAttributeDefNo={0} AND AVLText={1}", string.Empty
                                                                            , AttributeDefNo, Value);
				if (avl != null)
					return avl.AVLAbbreviation;
				else
				{
					// With no matching entry, WxException.Throw is called with a message naming
					// the value and the definition number; an empty string is returned if that
					// call comes back.
					WxException.Throw(string.Format("Value '{0}' does not appear to be a valid list entry for attribute '{1}'", Value, AttributeDefNo));
					return "";
				}
			} else
				return "";
		}

		/// <summary>
		/// Returns the value in a numeric-looking form that depends on the attribute type; a null
		/// or unlisted type gives an empty string.
		/// </summary>
		public string GetNumber(int nLen)
		{

			string strLocalValue;

			switch (AttributeTypeNo)
			{
				case AttributeType.ATTRIBUTE_TYPE_TEXT:
					{
						strLocalValue = Value;
						break;
					}
				case AttributeType.ATTRIBUTE_TYPE_INTEGER:
					{
						// Truncates FValue toward zero, e.g. 12.9 gives "12"; FValue must be set,
						// since reading .Value on an empty nullable throws.
						long vValue = (long)FValue.Value;
						strLocalValue = string.Format("{0}", vValue);
						break;
					}

				case AttributeType.ATTRIBUTE_TYPE_DECIMAL:
					{
						int nIndex = Value.IndexOf(".");

						// Only a point after the first character counts, so ".5" keeps its full
						// text. Example: "3.14159" with nLen 2 gives nIndex 1 and Substring(0, 4),
						// which is "3.14".
						if (nIndex > 0)
						{
							if (nLen > 0)
							{
								// Keeps the text up to and including the first nLen decimals.
								strLocalValue = Value.Substring(0, Math.Min(Value.Length, nIndex + 1 + nLen));
							}
							else
							{
								strLocalValue = Value;
							}
						}
						else
							strLocalValue = Value;

						break;
					}

				case AttributeType.ATTRIBUTE_TYPE_FRACTION:
					{
						int nIndex = Value.IndexOf("/");

						// fractions must be in the middle of the string...
						if (nIndex > 0)
						{
							int nDigits = 0;

							char[] szLocalValueValue = Value.ToCharArray();

							// Steps past the slash and then extends the cut over the denominator's
							// digits, e.g. "3/8in" gives nIndex 3 and the result "3/8", dropping
							// the suffix.
							nIndex++;

							nDigits += nIndex;

							while (nDigits < szLocalValueValue.Length)
							{
								if (Char.IsDigit(szLocalValueValue[nDigits]))
								{
									nDigits++;
									nIndex++;
								}
								else
									break;
							}

							strLocalValue = Value.Substring(0, nIndex);
						}
						else
							strLocalValue = Value;
						break;
					}

				default: return "";
			}

			return strLocalValue;
		}

		public string FormatValueEx(string pszFormat, byte nValueFormat)
		{
			string szFormattedValue = FormatValue(nValueFormat);

			// Replaces every "%s" in the template with the formatted value, e.g. "Size %s" with
			// "10" gives "Size 10".
			string retVal = pszFormat.Replace("%s", szFormattedValue);

			return retVal;
		}

		public string FormatValue(byte nFormat)
		{
			AttributeDef attrDef = AttributeDefObject;

			string szFormattedValue = String.Empty;

			// A format code not listed below yields an empty string.
			switch (nFormat)
			{
				// Part cuts the text to ValueDesc1Len characters, e.g. "STAINLESS" with length 3
				// gives "STA". A null length counts as 0 and gives an empty string for any
				// non-empty value, and a null Value passes through unchanged.
				case AttributeFormat.Part:
					int nPartLen = attrDef.ValueDesc1Len.GetValueOrDefault(0);
					szFormattedValue = Value != null && Value.Length > nPartLen ? Value.Substring(0, nPartLen) : Value;
					break;
				case AttributeFormat.Full:
					szFormattedValue = Value;
					break;
				case AttributeFormat.Abbreviation:
					szFormattedValue = GetAbbreviation();
					break;
				case AttributeFormat.Number:
					szFormattedValue = GetNumber(attrDef.ValueDesc1Len.GetValueOrDefault(0));
					break;
			} // switch

			return szFormattedValue;
		}

		#region IAttributeValue Members

		bool IActiveRecord.IsActiveRecord {
			get { return !IsOrphan; }
		}
		/// <summary>
		/// The row holds one value, so FromValue is the text itself and ToValue is always empty.
		/// </summary>
		public string FromValue {
			get { return Value; }
		}
		public string ToValue {
			get { return string.Empty; }
		}
		#endregion

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// The priority numbers order the checks: presence first, then type and range, then
			// list membership.
			ValidationRules.AddRule<CommonItemAttributeValue>(ValueIsRequired, "Value", 1);
			ValidationRules.AddRule<CommonItemAttributeValue>(ValidateValue, "Value", 2);
			ValidationRules.AddRule<CommonItemAttributeValue>(ValueIsInList, "Value", 3);
		}

		protected static bool ValidateValue(CommonItemAttributeValue target, RuleArgs e)
		{
			bool retVal = true;
			// Empty text passes this rule; presence is checked by ValueIsRequired.
			if (!string.IsNullOrEmpty(target.Value))
			{
				AttributeValueParser pObj = new AttributeValueParser();

				int nGuessType;
				string szValue;

				// Without the override flag set, the type is guessed from the text. With it, the
				// declared type is assumed and FValue is kept as stored.
				if (!target.OvrFValue.GetValueOrDefault(false))
				{
					pObj.ParseValue(target.Value);

					nGuessType = pObj._nGuessType;
					szValue = pObj._strValue;
				}
				else
				{
					// A null declared type is treated as text.
					nGuessType = target.AttributeTypeNo.GetValueOrDefault(AttributeType.ATTRIBUTE_TYPE_TEXT);
					szValue = target.Value;
				}

				// CommonItemMgr.IsTypeCompatible decides whether the guessed type fits the
				// declared type; on failure, the message names the normalized text, the attribute
				// and the description of the declared type.
				if (!CommonItemMgr.IsTypeCompatible(target.AttributeTypeNo.GetValueOrDefault(AttributeType.ATTRIBUTE_TYPE_TEXT), nGuessType))
				{
					retVal = false;
					e.Description = string.Format(Resource.IDS_MSG_ATTRINVALIDVALUE, szValue, target.AttributeName
																					, NameValueLists.AttributeTypeList.GetDescription(target.AttributeTypeNo.Value));
				}
				else if (pObj._nGuessType != 0)
				{
					// This is reached only when the parser ran, which happens without the override
					// flag, so FValue is recomputed from the text.
					if (!target.OvrFValue.GetValueOrDefault(false)) target.FValue = pObj.GetDecimalEquivalent();
				}

				if (target.AttributeTypeNo != AttributeType.ATTRIBUTE_TYPE_TEXT)
				{
					// Unset bounds count as 0. When min is not below max, as when both are unset,
					// no range is enforced; otherwise FValue must lie within [min, max]. Example:
					// min 1, max 10 and FValue 12 fails. A null FValue passes when max is at least
					// 0, because the lifted < is false and the null is then read as 0.
					decimal vMinValue = target.AttributeMinValue ?? (decimal)0;
					decimal vMaxValue = target.AttributeMaxValue ?? (decimal)0;

					bool bOk = vMinValue >= vMaxValue || !(target.FValue < vMinValue) && (target.FValue ?? (decimal)0) <= vMaxValue;
					if (!bOk)
					{
						retVal = false;
						e.Description = string.Format(Resource.IDS_MSG_VALUEOUTOFRANGEF, vMinValue, vMaxValue, target.AttributeName);
					}
				}
			}

			return retVal;
		}

		protected static bool ValueIsRequired(CommonItemAttributeValue target, RuleArgs e)
		{
			bool retVal = true;
			// Fails only when all three conditions hold: the definition requires a value, the row
			// is not an orphan, and the text is null or empty.
			if (!target.ValueOptional && !target.IsOrphan && String.IsNullOrEmpty(target.Value))
			{
				e.Description = string.Format(Resource.IDS_MSG_ATTRIBUTEREQUIRED, target.AttributeName);
				retVal = false;
			}
			return retVal;
		}
		protected static bool ValueIsInList(CommonItemAttributeValue target, RuleArgs e)
		{
			bool bOk = true;
			if (target.UseValueList && !String.IsNullOrEmpty(target.Value))
			{
				var list = target.AttributeDefObject.AttributeValueListList;
				// Requires an exact, case-sensitive match against the entries' AVLText; the check
				// is skipped when the list is off or the text is empty.
				bOk = list.FirstOrDefault(av => av.AVLText == target.Value) != null;

				if (!bOk)
					e.Description = string.Format("Value '{0}' is not in the list of specified values", target.Value);
			}
			return bOk;
		}
	}
}

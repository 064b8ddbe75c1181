using System;
using System.Collections;
using System.Globalization;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Data.Db;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace Csla.WORMapper
{
    /// <summary>
    /// Constructs a filter string for a DataPortal call based on the user inputs.
    /// </summary>
    [Serializable]
    public sealed class SQLFilterBuilder
    {
        /// <summary>
        /// constructs a new empty filter.
        /// </summary>
        public SQLFilterBuilder()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// constructs a new filter from an existing filter.
        /// </summary>
        /// <param name="s"></param>
        public SQLFilterBuilder(SQLFilterBuilder s)
        {
            // The parameter list is cloned so that later appends to the copy do not change the
            // source builder.
            Builder = new StringBuilder(s.Builder.ToString());
            if (s._params != null)
                _params = (ArrayList)s.ParamArray.Clone();
        }

        /// <summary>
        /// constructs a new filter with an initial string.
        /// </summary>
        /// <param name="s"></param>
        public SQLFilterBuilder(string s)
        {
            Builder = new StringBuilder(s);
        }

        /// <summary>
        /// constructs a new filter with a formatted string and parameters.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="parameters"></param>
        public SQLFilterBuilder(string s, params object[] parameters)
            : this()
        {
            AppendFormat(s, parameters);
        }

        /// <summary>
        /// constructs a new filter from an ObjectQueryCriteria.
        /// </summary>
        /// <param name="criteria"></param>
        public SQLFilterBuilder(ObjectQueryCriteria criteria)
            : this(criteria.WhereClause)
        {
            ParamArray.AddRange(criteria.Parameters);
        }

        /// <summary>
        /// Convert filter to an actual filter string.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static explicit operator string(SQLFilterBuilder filter)
        {
            return filter.ToString();
        }

        /// <summary>
        /// Convert filter to an actual filter string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetNativeSQLString();
        }

        private string GetNativeSQLString()
        {
            return GetNativeSQLString(GetFilterString(), _params);
        }

        /// <summary>
        /// Each parameter is turned into SQL literal text and put into its {n} slot. Strings are
        /// quoted with ' doubled, null becomes NULL and a bool becomes 1 or 0.
        /// </summary>
        internal static string GetNativeSQLString(string format, IList _params)
        {
            // With no parameters the format is returned unchanged, so braces in it are never
            // interpreted.
            if (_params == null || _params.Count == 0)
                return format;

            var arr = new ArrayList(_params.Count);
            foreach (var oParam in _params)
            {
                object oRes;
                if (oParam == null)
                {
                    oRes = "NULL";
                }
                else if (oParam.GetType() == typeof(String))
                {
                    oRes = string.Format("'{0}'", ((string)oParam).Replace("'", "''"));
                }
                else if (oParam.GetType() == typeof(DateTime))
                {

                    oRes = string.Format("{0}",DatabaseHelper.GetDateTimeString((DateTime)oParam));
                }
                else if (oParam.GetType() == typeof(Boolean))
                {
                    oRes = ((bool)oParam) ? 1 : 0;
                }
                else if (oParam.GetType() == typeof(Decimal))
                {
                    // Decimal is formatted with the invariant culture, so the decimal separator
                    // is always a period.
                    oRes = ((Decimal)oParam).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    oRes = Convert.ToString(oParam, CultureInfo.InvariantCulture);
                }

                arr.Add(oRes);

            }

            return string.Format(format, arr.ToArray());

        }

        /// <summary>
        /// Returns the filter string without the parameters.
        /// </summary>
        /// <returns></returns>
        public string GetFilterString()
        {
            return Builder.ToString();
        }

        /// <summary>
        /// Returns if the input/output object is the same.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is SQLFilterBuilder)
            {
                SQLFilterBuilder target = (SQLFilterBuilder)obj;
                // StringBuilder.Equals compares content and capacity, so two builders with the
                // same text can still be unequal.
                if (Builder.Equals(target.Builder))
                {
                    if (this.ParamArray.Count == target.ParamArray.Count)
                    {
                        for (int i = 0; i < this.ParamArray.Count; i++)
                        {
                            if (!object.Equals(this.ParamArray[i], target.ParamArray[i]))
                                return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Overloaded just to apease Visual Studio. Calls original ToString().
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash is taken from the expanded SQL text. Builders that are equal give the same
            // text, so they hash the same.
            string strResult = this.GetNativeSQLString();
            return strResult.GetHashCode();
        }

        StringBuilder Builder { get; set; }

        /// <summary>
        /// Determins the length of the filter.
        /// </summary>
        public int Length
        {
            get { return Builder.Length; }
        }

        /// <summary>
        /// Returns if the filter's length is 0 or not.
        /// </summary>
        public bool IsEmpty
        {
            get { return (Builder.Length == 0); }
        }

        /// <summary>
        /// Convert a string into a SQLFilterBuilder.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static implicit operator SQLFilterBuilder(string s)
        {
            return new SQLFilterBuilder(s);
        }

        /// <summary>
        /// Returns a character at a particular index position.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Char this[int index]
        {
            get { return Builder[index]; }
            set { Builder[index] = value; }
        }

        /// <summary>
        /// Returns a combined filter from two existing filters.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [Obsolete("This is inefficent and Append() is preferred")]
        public static SQLFilterBuilder operator +(SQLFilterBuilder a, string b)
        {
            SQLFilterBuilder result = new SQLFilterBuilder(a);
            result.Builder.Append(b);
            return result;
        }

        /// <summary>
        /// Returns a combined filter from a string and a filter.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [Obsolete("This is inefficent and Append() is preferred")]
        public static SQLFilterBuilder operator +(string a, SQLFilterBuilder b)
        {
            SQLFilterBuilder result = new SQLFilterBuilder(a);
            result.Append(b);
            return result;
        }

        /// <summary>
        /// Returns the actual parameters as an object array in the correct order.
        /// </summary>
        public object[] Parameters
        {
            get { return ParamArray.ToArray(); }
        }

        /// <summary>
        /// Adds a character to the filter.
        /// </summary>
        /// <param name="c"></param>
        public void Append(char c)
        {
            Builder.Append(c);
        }

        /// <summary>
        /// Inserts a string into the filter.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, string value)
        {
            Builder.Insert(index, value);
        }

        /// <summary>
        /// Inserts a character into the filter.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, char value)
        {
            Builder.Insert(index, value);
        }

        /// <summary>
        /// removes a range of characters from the filter.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        public void Remove(int startIndex, int length)
        {
            Builder.Remove(startIndex, length);
        }

        /// <summary>
        /// Appends a SQL string to the filter.
        /// </summary>
        /// <param name="s"></param>
        public void Append(string s)
        {
            Builder.Append(s);
        }

        /// <summary>
        /// Appends a SQLFilterBuilder to the filter.
        /// </summary>
        /// <param name="builder"></param>
        public void Append(SQLFilterBuilder builder)
        {
            // The other builder's {n} placeholders are renumbered through AppendFormat, starting
            // after this builder's existing parameters.
            AppendFormat(builder.Builder.ToString(), builder.Parameters);
        }

        /// <summary>
        /// Appends a where clause.
        /// </summary>
        /// <param name="pszPredicate"></param>
        /// <param name="builder"></param>
        public void AppendWhereSQL(string pszPredicate, SQLFilterBuilder builder)
        {
            // An empty builder adds nothing, not even the predicate.
            if (!builder.IsEmpty)
            {
                AppendPredicate(pszPredicate);
                Append(builder);
            }
        }

        /// <summary>
        /// Appens a where clause.
        /// </summary>
        /// <param name="pszPredicate"></param>
        /// <param name="pszFormat"></param>
        /// <param name="parameters"></param>
        public void AppendWhereSQL(string pszPredicate, string pszFormat, params object[] parameters)
        {
            AppendPredicate(pszPredicate);
            AppendFormat(pszFormat, parameters);
        }

        /// <summary>
        /// Appens a formatted strings to the filter.
        /// </summary>
        /// <param name="pszFormat"></param>
        /// <param name="parameters"></param>
        public void AppendFormat(string pszFormat, params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                // The new values are added to the list, and the format is filled with {nStart+i}
                // placeholders instead of the values. For example, with 3 existing parameters, {0}
                // becomes {3}.
                int nStart = ParamArray.Count;
                ParamArray.AddRange(parameters);
                Builder.AppendFormat(pszFormat, GetParameterFormatList(nStart, parameters));
            }
            else
                Builder.Append(pszFormat);
        }

        /// <summary>
        /// Appends a field comparison with a parameter value.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        public void AppendField(string fieldName, object value)
        {
            AppendField(fieldName, value, false);
        }

        /// <summary>
        /// Appends a field comparison with a parameter value, or IS NULL for a null value in a where clause.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <param name="bWhere"></param>
        public void AppendField(string fieldName, object value, bool bWhere)
        {
            Builder.Append(fieldName);
            // IS NULL is written only when bWhere is true. Otherwise a null value is added as a
            // parameter with "=", and it later renders as =NULL.
            if (value == null && bWhere)
            {
                Builder.AppendFormat(" IS NULL");
            }
            else
                AppendFormat("={0}", value);
        }

        private void AppendPredicate(string pszPredicate)
        {
            if (Builder.Length > 0 && !string.IsNullOrEmpty(pszPredicate))
            {
                Builder.Append(' ');
                Builder.Append(pszPredicate);
                Builder.Append(' ');
            }
        }

        /// <summary>
        /// This builds placeholder text for String.Format. "{{{0}}}" with 5 gives "{5}".
        /// </summary>
        private object[] GetParameterFormatList(int nStart, object[] parameters)
        {
            object[] arrParams = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                arrParams[i] = String.Format("{{{0}}}", nStart + i);
            }
            return arrParams;
        }

        ArrayList _params;
        /// <summary>
        /// The list is created lazily, so _params stays null until the first parameter is added.
        /// </summary>
        private ArrayList ParamArray
        {
            get
            {
                if (_params == null)
                    _params = new ArrayList();

                return _params;
            }
        }


        /// <summary>
        /// Return the parameters used to filter and the actual filter string given the target type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="translatedFilter"></param>
        /// <returns></returns>
        public Parameter[] GetTranslatedParameters(Type type, out string translatedFilter)
        {
            return GetTranslatedParameters(type, out translatedFilter, 0);
        }
        /// <summary>
        /// Return the parameters used to filter and the actual filter string given the target type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="translatedFilter"></param>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        public Parameter[] GetTranslatedParameters(Type type, out string translatedFilter, int nOffset)
        {
            ObjectSpace dbCon = DataHelper.Global.GetDefaultObjectSpace(type);
            // The {n} filter and its values are handed to the query helper. nOffset shifts the
            // numbering of the resulting parameters.
            Csla.WORMapper.Internals.QueryHelper helper = Csla.WORMapper.Internals.QueryHelper.CreateForParameterizedSQL(type, dbCon, GetFilterString(), Parameters, nOffset);
            translatedFilter = helper.WhereClause;
            return helper.Parameters;
        }

        /// <summary>
        /// Clears the filters (and parameters).
        /// </summary>
        public void Clear()
        {
            // Setting the length to zero keeps the buffer but clears the text. The parameters are
            // cleared with it so the numbering starts again from {0}.
            Builder.Length = 0;
            if (_params != null)
                _params.Clear();
        }
    }

}

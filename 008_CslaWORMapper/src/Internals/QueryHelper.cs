/*
 * Builds SQL fragments and Parameter arrays for Wilson ORMapper: scalar selects, single-field
 * updates, key renames and formatted where clauses against the table mapped to a type. Each
 * factory method creates a new helper, fills some of its private fields and returns it, and the
 * read-only properties expose those fields. Execute passes the where clause, update clause and
 * parameters to a TransactionContext update. The Select overloads join the select clause to the
 * where clause, and only CreateForSelect fills the select clause.
 */
using System;
using System.Text;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace Csla.WORMapper.Internals
{
    /// <summary>
    /// Builds select, update and where clauses together with their parameters
    /// for use with the object space of a mapped type.
    /// </summary>
    internal class QueryHelper
    {
        /// <summary>
        /// Null unless the helper was built by CreateForUpdate or CreateForRename.
        /// </summary>
        private string _updateClause;
        private string _whereClause;
        private string _selectClause;
        /// <summary>
        /// Stays null when no value was bound as a parameter, for example when every filter value
        /// is null.
        /// </summary>
        private Parameter[] _parameters;
        private Type _type;

        public QueryHelper()
        {
        }

        #region Static Helpers

        public static string CreateFieldList(Commands commands, FieldMap[] fieldMaps)
        {
            return CreateFieldList(commands, fieldMaps, string.Empty);
        }

        /// <summary>
        /// Each parameter goes through the object space's CleanValue and is then placed into
        /// format's numbered placeholders. With no parameters, format is returned untouched, so any
        /// braces in it are kept as they are.
        /// </summary>
        public static string GetFormattedWhereClause(ObjectSpace objectSpace, string format, params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                object[] cleanValues = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    cleanValues[i] = objectSpace.QueryHelper.CleanValue(parameters[i]);
                }
                return string.Format(format, cleanValues);
            }
            else
                return format;
        }

        /// <summary>
        /// Joins delimited field = parameter-name pairs with commas, adding the suffix to each
        /// name. For fields Id and Code this gives Id = IdParam, Code = CodeParam. The trailing
        /// comma and space are removed, and an empty array gives an empty string.
        /// </summary>
        public static string CreateFieldList(Commands commands, FieldMap[] fieldMaps, string parameterSuffix)
        {
            StringBuilder fields = new StringBuilder();
            for (int i = 0; i < fieldMaps.Length; i++)
            {
                fields.Append(commands.GetDelimited(fieldMaps[i].Field) + " = " + fieldMaps[i].Parameter + parameterSuffix + ", ");
            }

            // strip the trailing separator
            if (fields.Length >= 2)
                fields.Remove(fields.Length - 2, 2);
            return fields.ToString();
        }

        /// <summary>
        /// Compares each table-qualified key field with its parameter name plus _Prev, joined by
        /// AND, to match the previous-key parameters that CreateForRename adds. Two keys give T.K1
        /// = K1Param_Prev AND T.K2 = K2Param_Prev.
        /// </summary>
        public static string GetKeyWhereClauseForRename(EntityMap entity, Commands commands)
        {
            StringBuilder where = new StringBuilder();
            FieldMap[] keyFields = entity.KeyFields;
            for (int i = 0; i < keyFields.Length; i++)
            {
                if (i > 0)
                    where.Append(" AND ");
                where.Append(string.Format("{0} = {1}", commands.GetDelimited(entity.Table, keyFields[i].Field),
                    keyFields[i].Parameter + "_Prev"));
            }
            return where.ToString();
        }

        /// <summary>
        /// The result holds the items of start first, then the items of end, each in their original
        /// order.
        /// </summary>
        public static Parameter[] CombineParameters(Parameter[] start, Parameter[] end)
        {
            Parameter[] combined = new Parameter[start.Length + end.Length];
            start.CopyTo(combined, 0);
            end.CopyTo(combined, start.Length);
            return combined;
        }

        /// <summary>
        /// Wraps the text in single quotes and doubles any quotes inside, so it's becomes 'it''s'.
        /// </summary>
        public static string FormatEscape(string escaped)
        {
            return "'" + escaped.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Only strings are quoted; any other value is written with its ToString.
        /// </summary>
        public static string FormatEscape(object escaped)
        {
            if (escaped is string)
                return FormatEscape((string)escaped);
            else
                return escaped.ToString();
        }
        #endregion

        #region Properties

        public string UpdateClause
        {
            get { return _updateClause; }
        }

        public string WhereClause
        {
            get { return _whereClause; }
        }

        public string SelectClause
        {
            get { return _selectClause; }
        }

        public Parameter[] Parameters
        {
            get { return _parameters; }
        }

        public Type Type
        {
            get { return _type; }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The select clause reads one delimited field from the mapped table. Each filter adds an
        /// AND term: a null value becomes the expression Commands.GetExpression builds, and a
        /// non-null value becomes a comparison with a parameter named by the provider. Example:
        /// filters A and B with values null and 5 bind one parameter, so the two-slot temporary
        /// array is copied into a one-slot array.
        /// </summary>
        public static QueryHelper CreateForSelect(Type type, ObjectSpace objectSpace, string fieldName,
            string[] filterFields, object[] filterValues)
        {
            QueryHelper helper = new QueryHelper();
            helper._type = type;
            Commands commands = objectSpace.Context.Mappings.Commands(helper._type);
            helper._selectClause = string.Format("SELECT {0} FROM {1}", commands.GetDelimited(fieldName), commands.GetTableName());

            int count = filterFields.Length;
            int actualParamCount = 0;
            Parameter[] tempParams = new Parameter[count];
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                    helper._whereClause += " AND ";
                if (filterValues[i] == null)
                {
                    helper._whereClause += commands.GetExpression(filterFields[i], filterValues[i]);
                }
                else
                {
                    string paramName = objectSpace.Context.Provider.GetParameterDefault(filterFields[i]);
                    helper._whereClause += string.Format("{0} = {1}", commands.GetDelimited(filterFields[i]), paramName);
                    tempParams[actualParamCount++] = new Parameter(paramName, filterValues[i], null);
                }
            }

            if (actualParamCount > 0)
            {
                if (actualParamCount == count)
                    helper._parameters = tempParams;
                else
                {
                    helper._parameters = new Parameter[actualParamCount];
                    Array.Copy(tempParams, helper._parameters, actualParamCount);
                }
            }
            return helper;
        }

        /// <summary>
        /// The first parameter slot holds the new field value, so count is one more than the number
        /// of filters and BuildWhereClause keeps filling from index one. Because of that slot,
        /// _parameters is always set. Example: one filter with value 7 fills both slots, and the
        /// temporary array is used directly.
        /// </summary>
        public static QueryHelper CreateForUpdate(Type type, ObjectSpace objectSpace, string fieldName,
            string[] filterFields, object[] filterValues, object fieldValue)
        {
            QueryHelper helper = new QueryHelper();
            helper._type = type;
            Commands commands = objectSpace.Context.Mappings.Commands(helper._type);
            string paramName = objectSpace.Context.Provider.GetParameterDefault(fieldName);
            helper._updateClause = string.Format("{0} = {1}", commands.GetDelimited(fieldName), paramName);

            int count = filterFields.Length + 1;
            int actualParamCount = 0;
            Parameter[] tempParams = new Parameter[count];
            tempParams[actualParamCount++] = new Parameter(paramName, fieldValue, null);
            BuildWhereClause(objectSpace, filterFields, filterValues, helper, commands, count, actualParamCount, tempParams);
            return helper;
        }

        /// <summary>
        /// Treats null filter values the same way CreateForSelect does. Returns how many slots are
        /// filled in total, including those already counted in actualParamCount.
        /// </summary>
        private static int BuildWhereClause(ObjectSpace objectSpace, string[] filterFields, object[] filterValues,
            QueryHelper helper, Commands commands, int count, int actualParamCount, Parameter[] tempParms)
        {
            for (int i = 0; i < filterFields.Length; i++)
            {
                if (i > 0)
                    helper._whereClause += " AND ";
                if (filterValues[i] == null)
                {
                    helper._whereClause += commands.GetExpression(filterFields[i], filterValues[i]);
                }
                else
                {
                    string paramName = objectSpace.Context.Provider.GetParameterDefault(filterFields[i]);
                    helper._whereClause += string.Format("{0} = {1}", commands.GetDelimited(filterFields[i]), paramName);
                    tempParms[actualParamCount++] = new Parameter(paramName, filterValues[i], null);
                }
            }

            if (actualParamCount > 0)
            {
                // A fully used array is kept as it is; otherwise a trimmed copy drops the empty
                // slots at the end.
                if (actualParamCount == count)
                    helper._parameters = tempParms;
                else
                {
                    helper._parameters = new Parameter[actualParamCount];
                    Array.Copy(tempParms, helper._parameters, actualParamCount);
                }
            }
            return actualParamCount;
        }

        public static QueryHelper CreateForParameterizedSQL(Type type, ObjectSpace objectSpace, string format, object[] filterValues)
        {
            return CreateForParameterizedSQL(type, objectSpace, format, filterValues, 0);
        }

        /// <summary>
        /// Each value gets a provider parameter name built from P plus its index shifted by
        /// nOffset, and those names fill format's numbered placeholders. Example: nOffset 2 with
        /// two values names the parameters from P2 and P3. A null or empty value array leaves
        /// format unchanged and sets no parameters.
        /// </summary>
        public static QueryHelper CreateForParameterizedSQL(Type type, ObjectSpace objectSpace, string format,
            object[] filterValues, int nOffset)
        {
            QueryHelper helper = new QueryHelper();
            helper._type = type;
            int count = ReferenceEquals(filterValues, null) ? 0 : filterValues.Length;
            if (count > 0)
            {
                helper._parameters = new Parameter[count];
                string[] paramNames = new string[count];
                for (int i = 0; i < count; i++)
                {
                    string paramName = objectSpace.Context.Provider.GetParameterDefault("P" + (i + nOffset).ToString());
                    paramNames[i] = paramName;
                    helper._parameters[i] = new Parameter(paramName, filterValues[i], null);
                }
                helper._whereClause = string.Format(format, (object[])paramNames);
            }
            else
                helper._whereClause = format;
            return helper;
        }

        /// <summary>
        /// Values are written straight into the SQL text rather than bound: strings go through
        /// FormatEscape and all other values through ToString.
        /// </summary>
        public static QueryHelper CreateForNonParameterizedSQL(Type type, string format, object[] filterValues)
        {
            QueryHelper helper = new QueryHelper();
            helper._type = type;
            int count = ReferenceEquals(filterValues, null) ? 0 : filterValues.Length;
            if (count > 0)
            {
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                {
                    string value;
                    if (filterValues[i].GetType() == typeof(string))
                        value = FormatEscape((string)filterValues[i]);
                    else
                        value = filterValues[i].ToString();
                    values[i] = value;
                }
                helper._whereClause = string.Format(format, (object[])values);
            }
            else
                helper._whereClause = format;
            return helper;
        }

        /// <summary>
        /// Moves a mapped object to a new key by updating its key fields wherever they equal the
        /// old key, which is read through EntityKey. When there is more than one key field, both
        /// the new and the old key values are object arrays in KeyFields order.
        /// </summary>
        public static QueryHelper CreateForRename(object mappedObject, ObjectSpace objectSpace, object newKeyValue)
        {
            QueryHelper helper = new QueryHelper();
            helper._type = mappedObject.GetType();
            Commands commands = objectSpace.Context.Mappings.Commands(helper._type);
            EntityMap entity = objectSpace.Context.Mappings[helper._type];
            helper._whereClause = GetKeyWhereClauseForRename(entity, commands);
            helper._updateClause = CreateFieldList(commands, entity.KeyFields);

            EntityKey key = new EntityKey(objectSpace.Context, mappedObject, true);
            object oldKeyValue = key.Value;
            int keyCount = entity.KeyFields.Length;

            // new key values come first, followed by the previous key values
            helper._parameters = new Parameter[keyCount * 2];
            // Slot i holds the new value under the key parameter name that the update clause uses.
            // Slot keyCount + i holds the old value under the _Prev name that the where clause
            // uses, so two keys give K1, K2, K1_Prev, K2_Prev.
            for (int i = 0; i < keyCount; i++)
            {
                helper._parameters[i] = new Parameter(entity.KeyFields[i].Parameter,
                    keyCount > 1 ? ((object[])newKeyValue)[i] : newKeyValue, null);
                helper._parameters[keyCount + i] = new Parameter(entity.KeyFields[i].Parameter + "_Prev",
                    keyCount > 1 ? ((object[])oldKeyValue)[i] : oldKeyValue, null);
            }
            return helper;
        }
        #endregion

        #region Execution

        /// <summary>
        /// Depends on the update clause, which only CreateForUpdate and CreateForRename set.
        /// </summary>
        public void Execute(TransactionContext trans)
        {
            trans.ExecuteUpdate(_type, _whereClause, _updateClause, _parameters);
        }

        /// <summary>
        /// Runs through the object space's connection instead of a TransactionContext. The query is
        /// the select clause, then WHERE, then the where clause.
        /// </summary>
        public object Select(ObjectSpace objectSpace)
        {
            return objectSpace.Context.Connection.GetScalarValue(_type, CommandInfo.Select,
                _selectClause + " WHERE " + _whereClause, _parameters);
        }

        /// <summary>
        /// Runs the same query as the other overload, but through the given TransactionContext.
        /// </summary>
        public object Select(TransactionContext trans)
        {
            return trans.ExecuteScalar(_type, _selectClause + " WHERE " + _whereClause, _parameters);
        }
        #endregion
    }
}

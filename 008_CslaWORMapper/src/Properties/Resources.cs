namespace Csla.WORMapper.Properties
{
    /// <summary>
    /// Message texts of the framework.
    /// </summary>
    public static class Resources
    {
        /// <summary>{0}: the key given.</summary>
        public const string IDS_MSG_KEYCANNOTBENULLOREMPTY = "The database key cannot be null or empty ('{0}').";

        /// <summary>{0}: the value, {1}: the table.</summary>
        public const string IDS_MSG_VALUEFORTABLEDOESNOTEXIST = "The value '{0}' does not exist in table {1}.";

        /// <summary>{0}: the table, {1}: the field, {2}: the value.</summary>
        public const string IDS_MSG_RECORDALREADYEXISTS = "A {0} record with {1} '{2}' already exists.";

        /// <summary>{0}: the field, {1}: the maximum length.</summary>
        public const string IDS_MSG_FIELDLENGTHEXCEEDSMAXIMUM = "{0} cannot be longer than {1} characters.";

        /// <summary>{0}: the table, {1}: the field, {2}: the value.</summary>
        public const string IDS_MSG_RECORDNOTFOUND = "Record of type {0} does not exist for {1} value '{2}'. Select an existing value.";

        /// <summary>{0}: the table, {1}: the saved key, {2}: the new key.</summary>
        public const string IDS_MSG_KEYWILLBERENAMED = "Saving renames the {0} record '{1}' to '{2}' and updates its references.";
    }
}

/*
 * Copies mapped property values from a source object into a record of type T, and creates,
 * updates, deletes or exports such records as XML. It finds a stored record by the source's
 * primary key, or creates a new one when none is found. CopyFields moves values across by matching
 * property names from the source's column mapping. The XML export reads one job's records into a
 * list and writes each one as an Item element through CreateXMLObject.
 */
using System;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Util;
using System.Reflection;
using System.IO;
using Csla.WORMapper.Util;
using System.Xml;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {

        /// <summary>
        /// Returns true only when the filled record passes validation and is saved. On failure it
        /// logs the broken rules and returns false, and the caller still gets the unsaved record
        /// through newobj.
        /// </summary>
        public static bool CreatePendingRecord<T>(object obj, out T newobj) where T : WORMapperBusinessBase<T>
        {
            T _newobj = WORMapperBusinessBase<T>.Get(((IPrimaryKey)obj).GetPrimaryKeyValue());
            if (_newobj == null)
            {
                _newobj = WORMapperBusinessBase<T>.Create();
            }
            CopyFields(obj, _newobj);
            // Set before the validity check so that newobj is assigned on both the success and the
            // failure path.
            newobj = _newobj;
            if (_newobj.IsValid)
            {
                // The object that Save returns replaces the working copy, so the caller receives
                // the saved instance.
                _newobj = _newobj.Save();
                newobj = _newobj;
                return true;
            }
            else
            {
                StaticLogger<UtilLogger>.LogError("Could not create PendingRecord: {0}-->{1}", _newobj.GetType().ToString(), _newobj.BrokenRulesCollection.ToString());
                return false;
            }
        }

        /// <summary>
        /// The value created here is overwritten by the out argument of the main overload, so this
        /// overload only reports whether the record was saved.
        /// </summary>
        public static bool CreatePendingRecord<T>(object obj) where T : WORMapperBusinessBase<T>
        {
            T newobj = WORMapperBusinessBase<T>.Create();
            return CreatePendingRecord<T>(obj, out newobj);
        }

        /// <summary>
        /// Loops over the columns mapped for the source's type. A value is copied only when the
        /// destination has a public writable property with the same name, so properties that exist
        /// on one side only are skipped.
        /// </summary>
        internal static void CopyFields(object obj, object destination)
        {
            DataColumnInfoCollection destcolumns = DatabaseHelper.GetColumnInfoCollection(obj.GetType());
            foreach (DataColumnInfo col in destcolumns.Columns)
            {
                var propname = col.MappedPropertyName;
                if (propname != null)
                {
                    var prop = ReflectHelper.GetProperty(destination.GetType(), propname, BindingFlags.Instance | BindingFlags.Public);
                    if (prop != null && prop.CanWrite)
                    {
                        // The property is read from the source's type, the same type whose column
                        // mapping supplied propname.
                        var val = ReflectHelper.GetProperty(obj.GetType(), propname, BindingFlags.Instance | BindingFlags.Public).GetValue(obj, null);
                        prop.SetValue(destination, val, null);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same get-or-create-then-copy steps as CreatePendingRecord. An invalid record is
        /// left unsaved, with no log entry and no return value.
        /// </summary>
        public static void UpdatePendingRecord<T>(object obj) where T : WORMapperBusinessBase<T>
        {
            T newobj = WORMapperBusinessBase<T>.Get(((IPrimaryKey)obj).GetPrimaryKeyValue());
            if (newobj == null)
            {
                newobj = WORMapperBusinessBase<T>.Create();
            }

            CopyFields(obj, newobj);
            if (newobj.IsValid)
            {
                newobj.Save();
            }
        }

        public static void DeletePendingObject<T>(int recordID) where T : WORMapperBusinessBase<T>
        {
            T newobj = WORMapperBusinessBase<T>.Get(recordID);
            // The fetched record is wrapped in a TableReferenceObject, and that wrapper performs
            // the delete.
            TableReferenceObject tro = new TableReferenceObject(newobj);
            try
            {
                tro.DeleteObject();
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Writes an indented document whose root element is named by ObjectType, with one Item
        /// child for each record of the given job.
        /// </summary>
        public static void CreateXmlImport<T>(string ObjectType, Type _type, int JobID, StringWriter sw) where T : WORMapperBusinessBase<T>
        {
            using (XmlTextWriter xmltw = new XmlTextWriter(sw))
            {
                xmltw.Formatting = Formatting.Indented;
                xmltw.WriteStartDocument();
                xmltw.WriteStartElement(ObjectType);
                // JobID is passed as a string argument for the filter. Records whose
                // PendingRecStatusNo equals 3 are left out of the export.
                WORMapperReadOnlyListBase<T> objlist = WORMapperBusinessBase<T>.GetReadOnlyList("JobID={0} AND PendingRecStatusNo <> 3", string.Empty, new object[] { JobID.ToString() });
                foreach (T obj in objlist)
                {
                    CreateXMLObject<T>(_type, xmltw, obj);
                }
                xmltw.WriteEndElement();
                // The XML writer is flushed and closed first, so all of its output has reached sw
                // before sw itself is flushed.
                xmltw.Flush();
                xmltw.Close();
                sw.Flush();
            }
        }

        /// <summary>
        /// Writes PENDINGRECID from RecordID first. After that it writes one element for each
        /// mapped property of obj that has a matching column in _type's column mapping.
        /// </summary>
        static void CreateXMLObject<T>(Type _type, XmlTextWriter xmltxtwriter, T obj) where T : WORMapperBusinessBase<T> 
        {

            xmltxtwriter.WriteStartElement("Item");
            DataColumnInfoCollection columninfo = DatabaseHelper.GetColumnInfoCollection(obj.GetType());
            DataColumnInfoCollection destincolumninfo = DatabaseHelper.GetColumnInfoCollection(_type);
            
            var val = ReflectHelper.GetProperty(obj.GetType(), "RecordID", BindingFlags.Instance | BindingFlags.Public).GetValue(obj, null);
            xmltxtwriter.WriteElementString("PENDINGRECID", val.ToString());
            foreach (DataColumnInfo info in columninfo.Columns)
            {
                var propname = info.MappedPropertyName;
                var destincoldefinition = destincolumninfo.FindColumn(propname);

                // When there is no column of the same name, EmpId and User1ID through User6ID are
                // matched to the destination's ID column instead. Other unmatched properties are
                // not written.
                if (destincoldefinition == null && propname != null)
                {
                    switch (propname)
                    {
                        case "EmpId":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User1ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User2ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User3ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User4ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User5ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                        case "User6ID":
                            {
                                destincoldefinition = destincolumninfo.FindColumn("ID");
                                break;
                            }
                    }
                }
                if (propname != null && destincoldefinition != null)
                {
                    var prop = ReflectHelper.GetProperty(obj.GetType(), propname, BindingFlags.Instance | BindingFlags.Public);
                    if (prop != null)
                    {
                        // A null property value is written as an empty element.
                        var objectval = prop.GetValue(obj, null) == null ? string.Empty : prop.GetValue(obj, null);
                        // Element names are the property names in upper case, so EmpId is written
                        // as EMPID.
                        xmltxtwriter.WriteElementString(propname.ToUpperInvariant(), objectval.ToString());
                    }
                }
            }
            xmltxtwriter.WriteEndElement();
        }

 
    }
}

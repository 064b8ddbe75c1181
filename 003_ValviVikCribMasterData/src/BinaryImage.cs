/*
 * Adds behaviour to BinaryImage: new objects are stamped with the current time, an object can be
 * built from a file on disk, and ImageSize is kept in step with the data on save. When an update
 * of an existing row fails with an OleDbException, Update inserts a copy instead, moves references
 * to the copy and deletes the original.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using Wilson.ORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using System.Data.OleDb;

namespace ValviVik.CribMaster.Data
{
    public partial class BinaryImage : PersistBase<BinaryImage>,
        ValviVik.CribMaster.Util.IImageDetail, ValviVik.CribMaster.Util.IImageData
    {
        protected override void DataPortal_Create()
        {
            // Only DateCreated is set on create.
            DateCreated = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
        }

        public bool IsImageType(ImageSourceTypes type)
        {
            // A null ImageSourceType counts as 0, so IsImageType(CameraImage) is true for an
            // untyped image.
            return (int)type == this.ImageSourceType.GetValueOrDefault(0);
        }

        public static BinaryImage LoadFile(string szFile, string description, ImageSourceTypes type, byte retentionType, string optionalNewFileName)
        {
            BinaryImage retVal = Create();
            // A non-empty override replaces the stored name, but the extension still comes from
            // szFile: loading a.png as logo.jpg keeps FileExt ".png".
            if (!string.IsNullOrEmpty(optionalNewFileName))
                retVal.FileName = optionalNewFileName;
            else
                retVal.FileName = Path.GetFileName(szFile);
            retVal.FileExt = Path.GetExtension(szFile);
            retVal.ImageDescription = description;
            // Reads the whole file into memory; an I/O error from File.ReadAllBytes propagates and
            // no object is returned.
            retVal.ImageData = File.ReadAllBytes(szFile);
            retVal.ImageSize = retVal.ImageData.Length;
            retVal.ImageSourceType = (int)type;
            retVal.RetentionType = retentionType;
            return retVal;
        }

        protected override void OnSave(TransactionContext transaction)
        {
            // Size follows the data at save time; with null data the previous size is kept.
            if (ImageData != null)
                ImageSize = ImageData.Length;
            base.OnSave(transaction);
        }

        public override void Update(TransactionContext transaction)
        {
            try
            {
                base.Update(transaction);
            }
            catch (OleDbException)
            {
                // Recovery is tried only for rows that already exist: a copy is inserted first,
                // references move from the old number to the copy, the old row is deleted, and the
                // copy's fields are then copied into this object.
                if (!this.IsNew)
                {
                    try
                    {
                        BinaryImage clone = this.Clone();
                        clone.MarkNew();
                        clone.Update(transaction);
                        clone.RenameReferences(transaction, this.BinaryImageNo);
                        this.Delete(transaction);
                        clone.CopyFields(this);
                        return;
                    }
                    catch (Exception) { }
                }
                // Reached when the object is new or any recovery step threw; rethrows the original
                // OleDbException with its stack.
                throw;
            }
        }

        static void AddClassReferentialIntegrityRules()
        {
            // ReportSchedule rows that refer to this image through BinaryImageNo fall under the
            // DRT_NULLIFYREF rule.
            IMPLEMENT_RELATEDTABLEEX("ReportSchedule", "BinaryImageNo",
                Csla.WORMapper.Util.IntegrityRule.DRT_NULLIFYREF);
        }

    }
}

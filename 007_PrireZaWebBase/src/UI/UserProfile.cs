/*
 * Stores per-user settings in a BinaryImageDictionary keyed by strings: the web theme under
 * "WEBTHEME" and control layouts under each control type's full name. Profiles are loaded and
 * saved as UserProfile binary images identified by employee ID.
 */
using System;
using ValviVik.CribMaster;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Util;

namespace PrireZa.Web.Base.UI
{
    [Serializable]
    public class UserProfile : BinaryImageDictionary
    {
        public string WebTheme
        {
            get
            {
                return this["WEBTHEME"] as string; // Uses index operator
            }
            set
            {
                this["WEBTHEME"] = value; // Uses index operator
            }
        }

        public void SetLayout(Type controlType, byte[] layoutStream)
        {
            this[controlType.FullName] = layoutStream;
        }
        public byte[] GetLayout(Type controlType)
        {
            // The as cast yields null when the stored value is not a byte array.
            byte[] layoutStream = this[controlType.FullName] as byte[];
            return layoutStream;
        }

        public void ClearLayout(Type controlType)
        {
            Remove(controlType.FullName);
        }

        public static UserProfile GetUserProfile(string ID)
        {
            return BinaryImageDictionary.Get<UserProfile>(BinaryImage.ImageSourceTypes.UserProfile, ID);
        }
        internal static void SaveUserProfile(string ID, UserProfile up)
        {
            // Called from UserManager.LogOff; it writes under the same source type and ID that
            // GetUserProfile reads.
            up.Save(BinaryImage.ImageSourceTypes.UserProfile, ID);
        }
    }
}

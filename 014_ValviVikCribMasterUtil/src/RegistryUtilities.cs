/*
 * Copies a registry key with all its values and subkeys under the same parent, and renames a key
 * by copying it and then deleting the original tree. RecurseCopyKey copies each value, then
 * recurses into each subkey after creating the matching destination subkey.
 */
namespace ValviVik.CribMaster.Util
{
    using Microsoft.Win32;

    public static class RegistryUtilities
    {
        public static bool RenameSubKey(RegistryKey parentKey,
                                        string subKeyName,
                                        string newSubKeyName)
        {
            CopyKey(parentKey, subKeyName, newSubKeyName);
            // Deletion happens only after the copy returns, so an exception during copying leaves
            // the original key in place.
            parentKey.DeleteSubKeyTree(subKeyName);
            return true;
        }
        public static bool CopyKey(RegistryKey parentKey,
                                   string keyNameToCopy,
                                   string newKeyName)
        {
            // CreateSubKey opens the destination if it already exists, so copied values overwrite
            // same-named ones and other existing values stay.
            using (RegistryKey destinationKey = parentKey.CreateSubKey(newKeyName))
            using (RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy))
            {
                RecurseCopyKey(sourceKey, destinationKey);
            }
            return true;
        }

        public static void RecurseCopyKey(RegistryKey sourceKey,
                                          RegistryKey destinationKey)
        {
            foreach (string valueName in sourceKey.GetValueNames())
            {
                // Values are read unexpanded and written with their original kind, so %VAR%
                // references in expandable strings are copied as text.
                object objValue = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                using (RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName))
                using (RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName))
                {
                    RecurseCopyKey(sourceSubKey, destSubKey);
                }
            }
        }


    }

}

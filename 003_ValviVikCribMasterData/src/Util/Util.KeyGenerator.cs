/*
 * Exposes static pass-throughs to the shared generator in KeyGeneratorHelper for getting, setting
 * and collision-incrementing keys, either per business type or per named group.
 */
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data.Util
{
    public class KeyGenerator
    {
        public static int GlobalCollisionRetryAttempts
        {
            get { return KeyGeneratorHelper.Generator.CollisionRetryAttempts; }
            set { KeyGeneratorHelper.Generator.CollisionRetryAttempts=value; }
        }
        public static string GenerateNextKeyValue(string key)
        {
            return KeyGeneratorHelper.Generator.GenerateNextKeyValue(key);
        }
        public static string GetNextKey<T>() where T : Csla.WORMapper.WORMapperBusinessBase<T>
        {
            return KeyGeneratorHelper.Generator.GetNextKey<T>();
        }
        public static void SetNextKey<T>(string key) where T : Csla.WORMapper.WORMapperBusinessBase<T>
        {
            KeyGeneratorHelper.Generator.SetNextKey<T>(key);
        }
        /// <summary>
        /// Passes the key by ref, so any change the generator makes to it reaches the caller along
        /// with the boolean result.
        /// </summary>
        public static bool CollisionIncrementKey<T>(ref string key) where T : Csla.WORMapper.WORMapperBusinessBase<T>
        {
            return KeyGeneratorHelper.Generator.CollisionIncrementKey<T>(ref key);
        }

        public static string GetNextKey(string Group)
        {
            return KeyGeneratorHelper.Generator.GetNextKey(Group);
        }
        public static void SetNextKey(string Group, string key)
        {
            // Unlike the group getter, this writes straight to GlobalSettingsCache, with
            // Default_Keys and the group as its first two arguments.
            GlobalSettingsCache.Write("Default_Keys", Group, key);
        }

    }
}

/*
 * Caches one description for the most recently requested key of T, and fetches the named field
 * through GetField only when the key changes.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.Util
{
    [Serializable()]
    public class LightWeightDescription<T> where T : WORMapperBusinessBase<T> 
    {
        private string _descriptionField;
        private string _description;
        private object _objectKey;
        public LightWeightDescription(string descriptionField)
        {
            _descriptionField = descriptionField;
        }
        public string GetDescription(object currentKey)
        {
            // A null key clears the cache and yields an empty string. A cache hit needs the very
            // same key object, because == on object compares references.
            if (currentKey == null)
            {
                _objectKey = null;
                 return string.Empty;
            }
            else if (currentKey == _objectKey)
            {
                return _description;
            }
            else
            {
                _objectKey = currentKey;
                _description = WORMapperBusinessBase<T>.GetField<string>(_descriptionField, currentKey);
                return _description;
            }
        }
        /// <summary>
        /// Primes the cache, so a following GetDescription with the same key object skips the
        /// lookup.
        /// </summary>
        public void SetDescription(object currentKey, string description)
        {
            _objectKey = currentKey;
            _description = description;
        }
    }
}

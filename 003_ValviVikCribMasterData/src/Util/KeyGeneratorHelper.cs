using System;
using System.Data.SqlClient;
using System.Runtime;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Generates keys kept in the 'Default_Keys' group
    /// </summary>
    public class KeyGeneratorHelper
    {
	    private int _collisionRetryAttempts = 10;
	
	    public virtual bool PreIncrementKey { get { return true; } }
	    public virtual bool AutoSaveKey { get { return true; } }

	    /// <summary>
	    /// Wrapper for the Singleton instance of the Key Generator Helper.
	    /// </summary>
	    internal static KeyGeneratorHelper Generator
	    {
		    get 
		    {
				return Singleton._singleton;
		    }
	    }

        /// <summary>
        /// Lazy singleton class.
        /// </summary>
        private class Singleton
        {
		    /// <summary>
		    /// The static constructor keeps the instance from being created before Singleton is
		    /// first touched. That makes creation happen on the first read of Generator.
		    /// </summary>
		    static Singleton() 
		    {}	// Explicit static constructor to tell C# compiler
			    // not to mark type as beforefieldinit

		    public Singleton() {}

		    // The real instance that will be created when The Generator is accessed
		    internal static readonly KeyGeneratorHelper _singleton = new KeyGeneratorHelper(); 
        }
	
	    public int CollisionRetryAttempts
	    {
		    get { return _collisionRetryAttempts; }
		    set { _collisionRetryAttempts = value; }
	    }
        /// <summary>
        /// Value test here to return true or false.  True will accept the value, False will not accept the value and go the next 
        /// </summary>
        public Func<String,bool> PrecheckKey { get; set; }
	    /// <summary>
	    /// Increments the trailing number of a key and tries to keep the key's total length. For
	    /// example, "A009" gives "A010", "A09" gives "A10" by dropping a pad zero, and "A99" grows
	    /// to "A100". A key with no digits gets "1" appended: "AB" gives "AB1". A null or empty key
	    /// gives "1".
	    /// </summary>
	    public String GenerateNextKeyValue(String key)
	    {
		    if (String.IsNullOrEmpty(key))
			    key = String.Empty;

		    int position;
		    int max = key.Length;

		    // We're looking for a sequence of zero or more non-digits 
		    // followed by zero or more digits, ending the string after
		    // the digits.
		    for (position = key.Length - 1;
			    position >= 0 && Char.IsDigit(key[position]);
			    --position);

			    // numberStart is the index of the last non-digit, or -1 when the key is all
			    // digits. Text up to and including it is never dropped.
			    int numberStart = position;

		    // Here we include 0-padding
		    for (++position;
			    position < max - 1 &&
			    key[position] == '0';
			    ++position);

		    long number = 0;
		    Int64.TryParse(key.Substring(position), out number);

		    String keyNumber = (number + 1).ToString();
		    int varyingLength = keyNumber.Length;
		    String nextKey;

		    // Attempt to expand just the number part first...
		    if (position + varyingLength <= max)
			    nextKey = key.Substring(0, position) + keyNumber;

		    // then attempt to squeeze the alpha for a number allocation.
		    else if (max - varyingLength > numberStart)
			    nextKey = key.Substring(0, max - varyingLength) + keyNumber;

		    // then just tack it on.
		    else nextKey = key.Substring(0, numberStart + 1) + keyNumber;

		    return nextKey;
	    }


	    protected virtual String GetKeyGroup<T>()
	    { return typeof(T).Name; }

	    public virtual bool KeyValueExists<T>(String key)
            where T : WORMapperBusinessBase<T>
	    {
		    return WORMapperBusinessBase<T>.Exists(key);
	    }

	    public virtual String GetNextKey<T>()
            where T : WORMapperBusinessBase<T>
	    {
            String key = GetNextKey(GetKeyGroup<T>());

		    // After exhausted retries the key becomes empty. That empty value is never stored, so
		    // the stored key is kept.
		    if(!CollisionIncrementKey<T>(ref key))
			    key = String.Empty;

		    else if (AutoSaveKey)
			    SetNextKey<T>(key);

		    return key;
	    }

	    public virtual void SetNextKey<T>(String key)
            where T : WORMapperBusinessBase<T>
	    {
            KeyGenerator.SetNextKey(GetKeyGroup<T>(), key);

	    }

	    /// <summary>
	    /// Tests at most CollisionRetryAttempts candidates, starting with key itself. Each rejected
	    /// candidate is incremented. On success key is replaced with the accepted value. On failure
	    /// it is left unchanged and false is returned, and with zero or negative attempts nothing
	    /// is tested.
	    /// </summary>
	    public bool CollisionIncrementKey<T>(ref String key)
            where T : WORMapperBusinessBase<T>
	    {
		    int attempt = 0;
		    bool found = false;
		    String testKey = key;

		    // If the nextKey happens to collide because we're reusing old numbers.
		    while (!found && attempt++ < CollisionRetryAttempts)
		    {
            // A candidate must pass PrecheckKey, when one is set, and must not already exist for
            // T.
            if(((PrecheckKey == null) || PrecheckKey(testKey)) && !KeyValueExists<T>(testKey))
            {
                found = true;
			    key = testKey;
		    }
		    else testKey = GenerateNextKeyValue(testKey);
	    }

		    return found;
	    }


	    /// <summary>
	    /// Reads the last stored key for the group from the 'Default_Keys' settings, with "0" when
	    /// it is absent or empty. When PreIncrementKey is true the stored value is the last one
	    /// issued, so the result is the value after it: "0" gives "1".
	    /// </summary>
	    public virtual String GetNextKey(String Group)
	    {
		    String key = GlobalSettingsCache.Get("Default_Keys", Group, "0");
		    if (String.IsNullOrEmpty(key))
			    key = "0";

		    return PreIncrementKey ? GenerateNextKeyValue(key) : key;
	    }

    }
}

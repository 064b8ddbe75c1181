using System;
using System.Runtime.Serialization;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.Managers
{
    /// <summary>
    /// Raised when the licence does not allow what was asked.
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message)
        {
        }

        protected LicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// The licence check. The keystone kept in the global settings is validated by the keystone
    /// helper; every answer below follows from that validation, and nothing else grants a
    /// licence. Seats are kept per client (the machine qualifier) in the LICENSE table.
    /// </summary>
    [Serializable]
    public class CMLicenseManager
    {
        string _keyStone;
        bool _keyStoneValid;
        Guid _machineQualifier = Guid.Empty;

        public CMLicenseManager()
        {
        }

        /// <summary>
        /// Reads the keystone and validates it.
        /// </summary>
        public void Initialize()
        {
            try
            {
                _keyStone = GlobalSettingsCache.Get("License", "KeyStone", string.Empty);
            }
            catch (Exception)
            {
                _keyStone = string.Empty;
            }
            _keyStoneValid = !string.IsNullOrEmpty(_keyStone) && KeyStoneHelper.ValidateKeyStone(_keyStone);
        }

        /// <summary>
        /// The client (browser or machine) whose seat the next calls concern.
        /// </summary>
        public void SetMachineQualifier(Guid clientId)
        {
            _machineQualifier = clientId;
        }

        public bool IsLicensed
        {
            get { return _keyStoneValid; }
        }

        /// <summary>
        /// Enterprise (multi-site) features: only with a valid licence.
        /// </summary>
        public bool IsEnterprise
        {
            get { return _keyStoneValid && GlobalSettingsCache.Get("License", "Enterprise", false); }
        }

        /// <summary>
        /// Preventive maintenance module: only with a valid licence.
        /// </summary>
        public bool IsPMLicensed
        {
            get { return _keyStoneValid && GlobalSettingsCache.Get("License", "PM", false); }
        }

        /// <summary>
        /// Whether this client may run: only with a valid licence.
        /// </summary>
        public bool CheckLicensing()
        {
            return _keyStoneValid;
        }

        /// <summary>
        /// The number of sites still allowed, or -1 without a valid licence or when it does not
        /// allow the sites in use; with displayMessage the refusal is raised as a LicenseException.
        /// </summary>
        public int CheckSiteCount(bool displayMessage)
        {
            int allowed = _keyStoneValid ? GlobalSettingsCache.Get("License", "Sites", 0) : 0;
            int used = WORMapperBusinessBase<SiteProfile>.Count(string.Empty);
            int remaining = allowed - used;
            if (!_keyStoneValid || remaining < 0)
            {
                if (displayMessage)
                    throw new LicenseException(string.Format("The licence allows {0} site(s); {1} are defined.", allowed, used));
                return -1;
            }
            return remaining;
        }

        /// <summary>
        /// A bin limit applies unless the licence lifts it.
        /// </summary>
        public bool UseBinLimit
        {
            get { return true; }
        }

        public int BinLimit
        {
            get { return _keyStoneValid ? GlobalSettingsCache.Get("License", "Bins", 0) : 0; }
        }

        public int BinsUsed
        {
            get { return WORMapperBusinessBase<STATION>.Count(string.Empty); }
        }

        /// <summary>
        /// Gives back the seat of this client.
        /// </summary>
        public void ReleaseCookie(bool force)
        {
            if (_machineQualifier == Guid.Empty)
                return;
            WORMapperBusinessBase<License>.DeleteAllDirect("MachineID={0}", _machineQualifier.ToString());
        }

        /// <summary>
        /// Gives back the seat of this client, ignoring any failure.
        /// </summary>
        public void FailSafeReleaseCookie()
        {
            try
            {
                ReleaseCookie(true);
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Defines updater result codes. UPDATES_FOUND_INFO is 0, and every other value is a negative int
 * whose top bits are 0xE000. Each of those needs unchecked, because its hex literal exceeds
 * int.MaxValue and would not convert otherwise.
 */
namespace ValviVik.CribMaster.Util
{
  public enum UpdaterReturnCode
  {
      UPDATES_FOUND_INFO = 0,
      UPDATES_NOT_FOUND_INFO = unchecked((int)0xE0000011),
      PATH_EXPAND_ERROR = unchecked((int)0xE0000001),
      CONFIG_FILE_NOT_FOUND = unchecked((int)0xE0000002),
      UNDEFINED_CONFIG_FILE_FORMAT = unchecked((int)0xE0000003),
      UNDEFINED_FILE_VERSION = unchecked((int)0xE0000004),
      UNABLE_TO_SAVE_FILE = unchecked((int)0xE0000005),
      INVALID_COMMAND_LINE = unchecked((int)0xE0000006),
      INVALID_CLIENT_CONFIG = unchecked((int)0xE0000007),
      INVALID_SERVER_CONFIG = unchecked((int)0xE000000e),
      ERROR_INVALID_UPDATE_ENTRY = unchecked((int)0xE0000014),
  }
}

/*
 * Declares two enums: a short-backed set of named processing codes, and a bit-flag set of serial
 * status transition options that callers combine with bitwise OR and test with AND. ClockMask
 * groups the three clock bits so they can be isolated together.
 */
using System;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// The short backing type limits values to -32768..32767. Numbering jumps from 9 to 17 and from
    /// 64 to 155, so casting an unlisted number such as 10 gives an unnamed value rather than an
    /// error.
    /// </summary>
    public enum ProcessingCodes : short
    {
        RebuildUsage        = 0,
        RebuildLeadTime     = 1,
        RebuildBuildTime    = 2,
        WakeUpUpdater       = 3,
        DoMonthEnd          = 4,
        DoAutoPurchase      = 5,
        DoYearEnd           = 6,
        DoDailyCheck        = 7,
        UpdateBinRecord     = 8,
        NoAction            = 9,
        ReBuild100          = 17,
        DoAutoScrap         = 18,
        ServerPrint         = 19,
        ServerPrintPo       = 20,
        CheckNeedDaily      = 21,
        ImportFile          = 22,
        CheckRequestFillable = 23,
        CalcGaugeDatesByItem = 24,
        CalcGaugeDatesById = 25,
        ImportBatchTransFile = 26,
        Rebuild100Suppliers = 27,
        PrintUnprintedPos   = 28,
        DoScheduledReport   = 29,
        FetchScheduledReports   = 30,
        DoBatFile = 31,
        DoTrnFile = 32,
        DoSmtpMailFile = 33,
        DoExchangeFtpFiles = 34,
        DoCopyFTPFiles = 35,
        DoBatchBatch = 36,
        DoSqlFile = 37,
        CreateTmpsFromDatabase = 38,
        PurgeUpdateFiles = 39,
        UpdateAllBins = 40,
        CommitServercide = 41,
        ServerPhoenix = 42,
        DoHourlyCheck = 43,
        UpdateBrokerReservations = 44,
        DoXmlRequestFile = 45,
        ServerSendEmail = 46,
        CheckForDownMachines = 47,
        DoRexFile = 48,
        DoFchFile = 49,
        DoP21XMLExport = 50,
        PersistantJob = 51,
        DoSendFile = 52,
        PlainEMail = 53,
        DoTmpFile = 54,
        AutoDeliverPO = 55,
        RequestAssignmentChange = 56,
        RequestStatusChange = 57,
        RequestDetailStatusChange = 58,
        ProcessRequestNotifications = 59,
        AgentSendLogfile = 60,
        AgentSendConfig = 61,
        ProcessADVWebImport = 62,
        AddSiteAutoPurchaseXMLFile = 63,
        CheckForDownLPRs = 64,
        ArbCode1    = 155,
        ArbCode2    = 218
    }

    /// <summary>
    /// With [Flags], ToString lists each set member, so Gauge | StartClock (0x2004) prints "Gauge,
    /// StartClock".
    /// </summary>
    [Flags]
    public enum SerialStatusTransitionFlags
    {
        /// <summary>
        /// Zero is contained in every value, so HasFlag(Null) is always true; test for "no flags"
        /// with == Null instead.
        /// </summary>
        Null                =       0x00000000,
        Remove              =       0x00000001,
        BinRequired         =       0x00000002,
        Gauge               =       0x00000004,
        Serial              =       0x00000008,
        Privileged          =       0x00000010,
        NoConfirm           =       0x00000020,
        NoBinChange         =       0x00000040,
        ParentRequired      =       0x00000080,
        ExcludeIfParent     =       0x00000100,
        ReplenishParent     =       0x00000200,
        RetainParent        =       0x00000400,
        CheckCalibration    =       0x00000800,
        ForceTransfer       =       0x00001000,
        StartClock          =       0x00002000,
        StopClock           =       0x00004000,
        CancelClock         =       0x00008000,
        /// <summary>
        /// 0x2000 | 0x4000 | 0x8000 = 0xE000, so value &amp; ClockMask keeps only the clock bits,
        /// for example 0x6004 &amp; 0xE000 = 0x6000. When all three are set, ToString prints
        /// "ClockMask" instead of the three names.
        /// </summary>
        ClockMask           =       0x0000E000,
        PromptForReason     =       0x00010000,
        ForceHistory        =       0x00020000,
        RetainEmployee      =       0x00040000,
        RetainCribBin       =       0x00080000,
        FastDateRecalc      =       0x00100000,
        /// <summary>
        /// This is the highest bit used; bits above 0x00200000 in the int are still free.
        /// </summary>
        TransferStatus      =       0x00200000
    }
}

using System;

namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// What to do with a report request: Crx* for Crystal reports, Stm* for Stimulsoft reports run
    /// by the agent. CmCrystal (001) tests the codes bit by bit, so each is a flag of its own.
    /// </summary>
    [Flags]
    public enum PrintCode
    {
        CrxPrint = 0x1,
        CrxPreview = 0x2,
        /// <summary>Preview or print, as the PrintPreview option says.</summary>
        CrxView = 0x4,
        CrxEmail = 0x8,
        CrxEdi = 0x10,
        StmPrint = 0x20,
        StmExport = 0x40,
        StmSendByEmail = 0x80,
        StmEdi = 0x100,
        EMailRPT = 0x200,
        UsePDFConverter = 0x400,
        MailAndPrint = CrxPrint | CrxEmail
    }
}

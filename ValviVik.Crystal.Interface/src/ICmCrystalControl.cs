using System;

namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// A report control placed on a caller's form: it names its report and can drop the viewer's
    /// toolbar and status bar.
    /// </summary>
    public interface ICmCrystalControl
    {
        String GetReportString();
        void RemoveFluff();
    }
}

namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// Shows a report on screen (a window of its own, or a control the caller placed).
    /// </summary>
    public interface ICmCrystalViewer
    {
        void SetReportSource(ICmCrystal cRpt);
        void Show(ICmCrystal cRpt);
    }
}

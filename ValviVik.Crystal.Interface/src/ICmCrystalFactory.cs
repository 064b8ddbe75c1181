using System;

namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// Makes the engine's reports, viewers and controls; CmCrystal (001) creates it by the type name
    /// in the setting CmCrystalFactory.
    /// </summary>
    public interface ICmCrystalFactory
    {
        ICmCrystal CreateReport();
        ICmCrystalViewer CreateViewer();
        ICmCrystalControl CreateControl(String filename);
    }
}

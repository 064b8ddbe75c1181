/*
 * A factory that returns a new report, viewer or control on each call, handing the filename
 * straight to the control's constructor.
 */
using System;
using ValviVik.Crystal.Interface;

namespace ValviVik.Crystal.Crystal2008
{
    public class CmCrystalFactory : ICmCrystalFactory
    {

        public ICmCrystal CreateReport()
        {
            return new CmCrystalReport();
        }

        public ICmCrystalViewer CreateViewer()
        {
            return new CmCrystalViewer();
        }

        public ICmCrystalControl CreateControl(String filename)
        {
            return new CmCrystalControl(filename);
        }
    }
}

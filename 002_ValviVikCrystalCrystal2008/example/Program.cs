// Shows a report in CmCrystalControl in a real window.
//   dotnet build 002_ValviVikCrystalCrystal2008/example/CmCrystalExample.csproj
//   xvfb-run -a mono 002_ValviVikCrystalCrystal2008/example/bin/Debug/CmCrystalExample.exe [report] [--screenshot out.png]
// With --screenshot the window is captured to the file and closed.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValviVik.Crystal.Crystal2008;
using ValviVik.Crystal.Interface;

/// <summary>
/// Opens the report named on the command line, or Items.rpt beside the executable, and shows it in
/// a window filled by a CmCrystalControl. The factory makes both report and control; the report is
/// named and opened before the control takes it as source. With --screenshot, a timer started once
/// the form is shown saves the window as a PNG and closes it, ending Application.Run.
/// </summary>
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        int shot = Array.IndexOf(args, "--screenshot");
        // The flag and the file after it are skipped, so {"a.rpt","--screenshot","out.png"} gives
        // shot 1 and report "a.rpt".
        string report = args.Where((a, i) => i != shot && i != shot + 1).FirstOrDefault()
            ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Items.rpt");

        ICmCrystalFactory factory = new CmCrystalFactory();
        ICmCrystal rpt = factory.CreateReport();
        rpt.SetRptName(report);
        rpt.Open();
        CmCrystalControl control = (CmCrystalControl)factory.CreateControl(report);
        control.Dock = DockStyle.Fill;

        Form form = new Form { Text = "Items by crib", ClientSize = new Size(640, 360) };
        form.Controls.Add(control);
        control.SetReportSource(rpt);
        control.Show(rpt);

        if (shot >= 0)
        {
            // The 1500 ms delay gives the report time to render before capture.
            Timer timer = new Timer { Interval = 1500 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                Rectangle r = form.Bounds;
                using (Bitmap bmp = new Bitmap(r.Width, r.Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                    bmp.Save(args[shot + 1], ImageFormat.Png);
                }
                form.Close();
            };
            form.Shown += (s, e) => timer.Start();
        }
        Application.Run(form);
        // Runs only after the window has closed.
        rpt.Dispose();
    }
}

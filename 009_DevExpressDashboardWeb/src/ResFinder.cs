/*
 * Holds an empty ResFinder class and a description attribute whose Description getter swaps the
 * constructor's key for text from the assembly's DevExpress.DashboardWeb.Descriptions resources.
 */
namespace DevExpress.DashboardWeb {
    using System;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Web;

    class ResFinder {
        public ResFinder() {
        }
    }
}
[System.AttributeUsage(System.AttributeTargets.All)]
class DevExpressDashboardWebLocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
    static System.Resources.ResourceManager rm;
    bool loaded = false;
    public DevExpressDashboardWebLocalizedDescriptionAttribute(string name)
        : base(name) {
    }
    public override string Description {
        get {
            // Per-instance flag: each attribute instance performs the lookup at most once.
            if (!loaded) {
                loaded = true;
                if (rm == null) {
                    bool lockTaken = false;
                    try {
                        System.Threading.Monitor.Enter(typeof(DevExpressDashboardWebLocalizedDescriptionAttribute), ref lockTaken);
                        // The resource manager is shared by all instances; rechecking null under
                        // the lock on the type object lets only one thread create it.
                        if (rm == null)
                            rm = new System.Resources.ResourceManager("DevExpress.DashboardWeb.Descriptions", typeof(DevExpressDashboardWebLocalizedDescriptionAttribute).Assembly);
                    }
                    finally {
                        if(lockTaken) {
                            System.Threading.Monitor.Exit(typeof(DevExpressDashboardWebLocalizedDescriptionAttribute));
                        }
                    }
                }
                // base.Description still returns the key here; the resource text then replaces it
                // in DescriptionValue, which later reads return.
                DescriptionValue = rm.GetString(base.Description);
            }
            return base.Description;
        }
    }
}

/*
 * Shared UI declarations: string keys for chart options, a contract that decides whether a data
 * object is visible, and handler delegates for data, filter, result, object and processing events.
 * Nothing here holds state or runs logic; implementers and event raisers supply the behavior.
 */
namespace PrireZa.Web.Base.UI
{
    using Csla;
    using Csla.Core;
    using ValviVik.CribMaster.BOL;
    using ValviVik.CribMaster.Data.Util;
    using DevExpress.XtraCharts;

    #region ChartDemoHelper
    public static class ChartDemoHelper {
        public const string
            OptionsKey = "Options",
            CategoryKey = "Category",
            StarKey = "star:",
            CompletedDateKey = "CompletedDate",
            ModelKey = "Model";
    }
    #endregion

    public interface IVisibilityRule
    {
        /// <summary>
        /// Default Column/Csla Visibility
        /// </summary>
        int VisibilityIndex { get; set; }

        /// <summary>
        /// Returns true when the given data object should be shown; the overload taking a
        /// permission string lets that decision depend on it.
        /// </summary>
        bool VisibilityRule(object currentDataObject);
        bool VisibilityRule(object currentDataObject,string permission);
    }
    public delegate void GetDataEventHandler(object sender, GetDataEventArgs args);
    public delegate void GetDataFilterEventHandler(object sender, GetDataFilterEventArgs args);
    public delegate void GetResultEventHandler(object sender, GetResultEventArgs args);

    /// <summary>
    /// The generic handlers type the object carried by the event arguments; the two-parameter form
    /// adds a second type argument.
    /// </summary>
    public delegate void GetObjectEventHandler<T>(object sender,
                                     GetObjectEventArgs<T> args);
    public delegate void GetObjectEventHandler<T,A>(object sender,
                                     GetObjectEventArgs<T,A> args);

    public delegate void ObjectEventHandler<T>(object sender,
                                               ObjectEventArgs<T> args);
    public delegate void DoProcessingEventHandler(object sender,DoProcessingEventArgs args);
}

/*
 * Gives the SQL data source wizard a custom-SQL switch and a validator that lets the dashboard's
 * event provider decide on each custom query. The validator runs the base validation first. It
 * then wraps the SQL and that base result in event arguments, raises ValidateCustomSql through the
 * provider, and returns whatever Valid the handlers leave.
 */
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DashboardWeb.Native {
    /// <summary>
    /// IsCustomSqlDisabled starts as false and can be changed afterwards through its setter.
    /// </summary>
    public class DashboardSqlDataSourceWizardCustomizationService : ISqlDataSourceWizardCustomizationService {
        const bool DefaultIsCustomSqlDisabled = false;
        readonly DashboardServiceCustomQueryValidator customQueryValidator;
        public DashboardSqlDataSourceWizardCustomizationService(IServiceDataConnectionParametersProvider eventsProvider) {
            IsCustomSqlDisabled = DefaultIsCustomSqlDisabled;
            customQueryValidator = new DashboardServiceCustomQueryValidator(eventsProvider);
        }
        public bool IsCustomSqlDisabled { get; set; }
        public DevExpress.DataAccess.Wizard.Services.ICustomQueryValidator CustomQueryValidator { get { return customQueryValidator; } }
    }
    public class DashboardServiceCustomQueryValidator : DevExpress.DataAccess.Wizard.Services.CustomQueryValidator {
        readonly IServiceDataConnectionParametersProvider eventsProvider;
        public DashboardServiceCustomQueryValidator(IServiceDataConnectionParametersProvider eventsProvider) {
            this.eventsProvider = eventsProvider;
        }
        /// <summary>
        /// The base result is only the starting value of Valid; event handlers may overturn it. The
        /// query is built with an empty name because only its SQL text is being checked.
        /// </summary>
        public override bool Validate(DataConnectionParametersBase connectionParameters, string sql, ref string message) {
            var handlerResult = base.Validate(connectionParameters, sql, ref message);
            var query = new CustomSqlQuery(string.Empty, sql);
            var args = new ValidateDashboardCustomSqlQueryEventArgs(connectionParameters, new DataAccess.ValidateCustomSqlQueryEventArgs(query, handlerResult));
            eventsProvider.RaiseValidateCustomSql(args.DashboardId, args);
            return args.Valid;
        }
    }
}

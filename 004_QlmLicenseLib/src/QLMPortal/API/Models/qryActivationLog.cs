namespace QLMPortal.API.Models;

/// <summary>
/// Written (the part names it and holds no class): a row of the view qryActivationLog, which QlmDbContextCore maps
/// and LicensesController.LicenseDetails reads by activation key; the view's ActivationLog columns.
/// </summary>
public class qryActivationLog : ActivationLog
{
}

namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Empty class with no explicit base type, so it derives from object.
    /// </summary>
    public class EnableMaintenancePlanResponse
    {
    }
}

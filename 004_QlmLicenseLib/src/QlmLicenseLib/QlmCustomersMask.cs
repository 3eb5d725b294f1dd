namespace QlmLicenseLib
{
    /// <summary>
    /// Written (the portal API names it and no file holds it): which customer fields GetCustomersInfoEx returns,
    /// passed by name; qcmMain is the customer's main record.
    /// </summary>
    public enum QlmCustomersMask
    {
        qcmMain
    }
}

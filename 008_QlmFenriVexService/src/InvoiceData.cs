using System;
using System.Collections.Generic;

/// <summary>
/// The order that EventHandlerObj posts as JSON to the licence server's webhook: the invoice as
/// statements with their line items, and the bookings, which the handler leaves null.
/// </summary>
internal class InvoiceData
{
    #region Instance Variables

    private List<Booking> _details;
    private List<Statement> _lines;

    #endregion
    #region Public Properties

    public List<Booking> details
    {
        get { return _details; }
        set { _details = value; }
    }

    public List<Statement> lines
    {
        get { return _lines; }
        set { _lines = value; }
    }

    #endregion
}

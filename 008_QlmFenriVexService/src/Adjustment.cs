/*
 * Carries one adjustment as plain mutable values with no logic; with no declared constructor, new
 * instances start with null strings, 0 and false.
 */
using System;

internal class Adjustment
{
    #region Instance Variables

    private String _reason;
    /// <summary>
    /// Any double is accepted, including negatives and NaN.
    /// </summary>
    private double _percentage;
    private String _source;
    private bool _isApplied;

    #endregion
    #region Public Properties

    public String Reason
    {
        get { return _reason; }
        set { _reason = value; }
    }

    public double Percentage
    {
        get { return _percentage; }
        set { _percentage = value; }
    }

    public String Source
    {
        get { return _source; }
        set { _source = value; }
    }

    public bool IsApplied
    {
        get { return _isApplied; }
        set { _isApplied = value; }
    }

    #endregion
}

/*
 * Gives account entries in the email form a display text, and orders them by comparing that text.
 */
using DevExpress.XtraBars.Ribbon;
using System;
using System.Collections;

namespace IsOutlook
{
    public partial class EmailForm : RibbonForm
    {
        internal class AccountItem : IComparable
        {
            public string Text;

            public override string ToString()
            {
                return Text;
            }

            public int CompareTo(object a)
            {
                // A null argument is compared as a null string rather than throwing.
                return Comparer.Default.Compare(this.ToString(), a?.ToString());
            }
        }
    }
}

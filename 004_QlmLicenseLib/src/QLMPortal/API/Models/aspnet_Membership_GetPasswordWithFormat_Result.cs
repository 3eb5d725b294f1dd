/*
 * Carries one row of eight positional values, Column1 to Column8: a string, a nullable int, a
 * string, two nullable ints, a nullable bool and two nullable dates. The class assigns no meaning
 * to the columns, so callers must know the order in which they were filled.
 */
namespace QLMPortal.API.Models
{
    using System;
    
    public class aspnet_Membership_GetPasswordWithFormat_Result
    {
        private string _Column1;
        public string Column1
        {
            get { return _Column1; }
            set { _Column1 = value; }
        }
        /// <summary>
        /// Nullable&lt;int&gt;, so a missing value reads as null rather than 0; check HasValue
        /// before using .Value, which throws InvalidOperationException when empty.
        /// </summary>
        private Nullable<int> _Column2;
        public Nullable<int> Column2
        {
            get { return _Column2; }
            set { _Column2 = value; }
        }
        private string _Column3;
        public string Column3
        {
            get { return _Column3; }
            set { _Column3 = value; }
        }
        private Nullable<int> _Column4;
        public Nullable<int> Column4
        {
            get { return _Column4; }
            set { _Column4 = value; }
        }
        private Nullable<int> _Column5;
        public Nullable<int> Column5
        {
            get { return _Column5; }
            set { _Column5 = value; }
        }
        /// <summary>
        /// A three-state value: true, false, or null when no value was supplied.
        /// </summary>
        private Nullable<bool> _Column6;
        public Nullable<bool> Column6
        {
            get { return _Column6; }
            set { _Column6 = value; }
        }
        private Nullable<System.DateTime> _Column7;
        public Nullable<System.DateTime> Column7
        {
            get { return _Column7; }
            set { _Column7 = value; }
        }
        private Nullable<System.DateTime> _Column8;
        public Nullable<System.DateTime> Column8
        {
            get { return _Column8; }
            set { _Column8 = value; }
        }
    }
}

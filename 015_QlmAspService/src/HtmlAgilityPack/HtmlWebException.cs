/*
 * Exception type carrying only a message, which it passes unchanged to the base Exception.
 */
using System;

namespace HtmlAgilityPack
{
    public class HtmlWebException : Exception
    {
        public HtmlWebException(string message) : base(message)
        {
        }
    }
}

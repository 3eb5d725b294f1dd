/*
 * Two attribute kinds; an unset field holds Constant, value 0.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PelreBex
{
    public enum EAttributeType
    {
        Constant,
        Default
    }
}

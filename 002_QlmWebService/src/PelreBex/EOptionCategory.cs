/*
 * Two option categories; an unset field holds Internal, value 0.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PelreBex
{
    public enum EOptionCategory
    {
        Internal,
        Default
    }
}

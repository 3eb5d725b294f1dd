/*
 * Lets a property grid expand an object into child properties, listing whatever TypeDescriptor
 * reports for the value under the caller's attribute filter.
 */
using System;
using System.ComponentModel;

internal class ExpandableSettingsConverter : ExpandableObjectConverter
{
    public override PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context,
        object value,
        Attribute[] attributes)
    {
        return TypeDescriptor.GetProperties(value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }
}

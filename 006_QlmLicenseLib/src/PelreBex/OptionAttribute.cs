/*
 * Plain data holder for one option's name, caption, value, type, category and encryption settings.
 */
using System;

namespace PelreBex;
public class OptionAttribute
{
	public string name;

	public string caption;

	public object val;

	public int category;

	public System.Type dataType;

	public bool encrypt;

	public EAttributeType attributeType = EAttributeType.Default;

	public string encryptionKey = string.Empty;
}

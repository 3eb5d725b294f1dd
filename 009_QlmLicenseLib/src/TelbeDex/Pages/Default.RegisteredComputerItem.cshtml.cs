/*
 * Holds one registered computer's activation record as a plain mutable object. Each public
 * property only reads and writes its own private backing field, with no validation or side
 * effects, so callers can set and read values in any order.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.EntityFrameworkCore;
using System;
using System.Security.Claims;
using System.Xml.Serialization;

namespace TelbeDex.Pages;

#region RegisteredComputerItem Class
public class RegisteredComputerItem : Object
{
	#region Class Properties
	/// <summary>
	/// String fields start empty rather than null, so a fresh item returns empty strings, though
	/// the setters still accept null.
	/// </summary>
	private string _ActivationKey = string.Empty;
	public string ActivationKey
	{
		get { return _ActivationKey; }
		set { _ActivationKey = value; }
	}

	private string _ComputerKey = string.Empty;
	public string ComputerKey
	{
		get { return _ComputerKey; }
		set { _ComputerKey = value; }
	}

	private string _ComputerId = string.Empty;
	public string ComputerId
	{
		get { return _ComputerId; }
		set { _ComputerId = value; }
	}

	private string _ComputerName = string.Empty;
	public string ComputerName
	{
		get { return _ComputerName; }
		set { _ComputerName = value; }
	}

	/// <summary>
	/// Null means no date has been set; a new item has neither date.
	/// </summary>
	private DateTime? _ActivationDate = null;
	public DateTime? ActivationDate
	{
		get { return _ActivationDate; }
		set { _ActivationDate = value; }
	}

	private string _UserData = string.Empty;
	public string UserData
	{
		get { return _UserData; }
		set { _UserData = value; }
	}
	private string _IpAddress = string.Empty;
	public string IpAddress
	{
		get
		{ return _IpAddress; }
		set
		{ _IpAddress = value; }
	}
	private DateTime? _LastAccessedDate = null;
	public DateTime? LastAccessedDate
	{
		get { return _LastAccessedDate; }
		set { _LastAccessedDate = value; }
	}
	/// <summary>
	/// Starts at zero and accepts any int, negatives included, because the setter does no range
	/// check.
	/// </summary>
	private int _RemainingDeactivations = 0;
	public int RemainingDeactivations
	{
		get { return _RemainingDeactivations; }
		set { _RemainingDeactivations = value; }
	}

	#endregion

	#region Class Initialization
	public RegisteredComputerItem()
	{
	}

	#endregion
}
#endregion

// Part 011: the tray window (GarmeFen.SysTrayFrm) made as its start makes it, in the tray's own load
// context (GarmeFen.MonoWinForms: Mono's Windows Forms), with the install and user folders in a folder of the test.
// Its private jobs are called by reflection, as its timers and workers call them once the licence check lets
// Application.Run go on.
using System;
using System.IO;
using System.Reflection;
using GarmeFen;

namespace Qlm.Tests.Part011
{
	sealed class TrayUnderTest : IDisposable
	{
		public readonly string UserDir = Path.Combine(Path.GetTempPath(), "qlm-tray-" + Path.GetRandomFileName());
		public object Form;
		public bool Valid;
		readonly IDisposable m_reflection = MonoWinForms.Context.EnterContextualReflection();
		static readonly Assembly s_tray = MonoWinForms.Context.LoadFromAssemblyName(new AssemblyName("GarmeFen"));

		// the tray's user settings (GarmeFen.Properties.Settings.Default), set before the window is made
		public static void Setting(string name, object value)
		{
			Type settings = s_tray.GetType("GarmeFen.Properties.Settings", true);
			object instance = settings.GetProperty("Default").GetValue(null);
			settings.GetProperty(name).SetValue(instance, value);
		}

		public TrayUnderTest()
		{
			Directory.CreateDirectory(UserDir);
			IsUtils.IsApp.UserDir = UserDir;
			IsUtils.IsApp.InstallDir = UserDir;
			IsUtils.IsApp.m_evtLog = new global::IsEventLog(IsUtils.IsApp.LOG_FILE, IsUtils.IsApp.EVENT_LOG_SOURCE, 1);
			// the tray writes back the log file it chose: each window starts from the default again
			Setting("LogFile", string.Empty);
		}

		public TrayUnderTest Start()
		{
			object[] args = { new string[0], false, false };
			Form = s_tray.GetType("GarmeFen.SysTrayFrm", true).GetConstructor(new[] { typeof(string[]), typeof(bool), typeof(bool).MakeByRefType() }).Invoke(args);
			Valid = (bool)args[2];
			return this;
		}

		public object Field(string name)
		{
			return Form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
		}

		public object Call(string method, params object[] args)
		{
			try
			{
				return Form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// the tray's log file (its settings give none: the user folder, under a hidden name)
		public string Log()
		{
			System.Diagnostics.Trace.Flush();
			string log = Path.Combine(UserDir, "19241");
			return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
		}

		public void Dispose()
		{
			IsUtils.IsApp.m_evtLog.LogToFile = false;
			IsUtils.IsApp.soSmtp = null;
			m_reflection.Dispose();
			try { Directory.Delete(UserDir, true); } catch (IOException) { }
		}
	}
}

// Part 015: the agent's start (job 1). The agent checks the product's licence as it is made
// (QlmAgent's constructor runs testProductLicense through PrepareManagers); no key is stored on this machine, so
// the check refuses, the refusal is logged, and nothing the check guards is prepared.
extern alias agent;
using System.IO;
using Qlm.Tests.Server;
using Xunit;
using QlmAgent = agent::QlmAgentSvc.QlmAgent;

namespace Qlm.Tests.Part015
{
	public class AgentStartTests
	{
		[Fact]
		public void Start_LicenceCheckRefusesAndGuardsTheManagers()
		{
			string log = Path.Combine(Path.GetTempPath(), "qlm-agent-start-" + Path.GetRandomFileName() + ".log");
			System.Diagnostics.Trace.AutoFlush = true;
			using var eventLog = new KeptEventLog(log, toFile: true);
			QlmAgent agentService = new QlmAgent();
			IsUtils.IsApp.m_evtLog.LogToFile = false;
			string written = File.ReadAllText(log);

			Assert.False(agentService.IsSystemAccount);
			Assert.Contains("ID: 5280", written);     // testProductLicense: the licence is not valid
			Assert.DoesNotContain("ID: 5080", written); // the start banner, written only once the managers are ready
		}

		// The agent's log file keeps its lines when clearing is switched off: setting ClearLogFile to false cleared a log
		// past its size as setting it true does.
		[Fact]
		public void LogFileIsKeptWhenClearingIsSwitchedOff()
		{
			string log = Path.Combine(Path.GetTempPath(), "qlm-agent-clear-" + Path.GetRandomFileName() + ".log");
			System.Diagnostics.Trace.AutoFlush = true;
			using var eventLog = new KeptEventLog(log, toFile: true);
			IsUtils.IsApp.m_evtLog.MaxLogSize = 1;
			IsUtils.IsApp.m_evtLog.WriteError(new string('x', 2000));
			IsUtils.IsApp.m_evtLog.ClearLogFile = false;
			IsUtils.IsApp.m_evtLog.LogToFile = false;

			Assert.Contains(new string('x', 2000), File.Exists(log) ? File.ReadAllText(log) : string.Empty);
		}

		// The agent's list view moves a row down step by step: the row it left stayed selected, so the second move took
		// that upper row and swapped the two back.
		[Fact]
		public void ListViewRowMovesDownTwice()
		{
			using var list = new agent::IsUIUtils.IsListView { MultiSelect = true };
			list.CreateControl();
			foreach (string text in new[] { "a", "b", "c" })
				list.Items.Add(text);
			list.Items[0].Selected = true;
			list.MoveListViewItem(false);
			list.MoveListViewItem(false);

			Assert.Equal("a", list.Items[2].Text);
		}
	}
}

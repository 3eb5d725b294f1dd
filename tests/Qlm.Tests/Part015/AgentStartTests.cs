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
	}
}

// Part 015: the agent's cloud floating-licence reclaim (job 4), from behind the agent's licence check: the
// test builds the manager from the profile as the agent's reclaim worker does and runs it. Its reads of the licence
// table and the activation log go through the library's argument encryption, whose key is a hidden value (README,
// Part 015), so both reads fail; the manager's rule is that a failed read counts nothing and the next table is still
// read.
extern alias agent;
using System.IO;
using QlmServerUtils;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part015
{
	public class AgentReclaimTests
	{
		[Fact]
		public void Reclaim_FailedReads_ReclaimNothingAndBothTablesAreTried()
		{
			string log = Path.Combine(Path.GetTempPath(), "qlm-agent-reclaim-" + Path.GetRandomFileName() + ".log");
			System.Diagnostics.Trace.AutoFlush = true;
			using var eventLog = new KeptEventLog(log, toFile: true);
			WebServiceProfile wsp = new WebServiceProfile { Name = "cloud", Url = "http://127.0.0.1:9/api/v1/QlmApi" };
			QlmCloudFloatingLicenseManager manager = new QlmCloudFloatingLicenseManager(wsp.Url,
				wsp.CommunicationEncryptionKey, wsp.AdminEncryptionKey, 30, wsp.SQLSettings.sqlDateQuote);

			ReclaimResult result = manager.ReclaimInactiveLicenses();
			IsUtils.IsApp.m_evtLog.LogToFile = false;
			string written = File.ReadAllText(log);

			Assert.Equal(0, result.Total);
			Assert.Contains("ID: 5708", written); // the licence table's read failed
			Assert.Contains("ID: 5716", written); // and the activation log was still read
			Assert.Contains("ID: 5706", written); // the run's end is logged
		}
	}
}

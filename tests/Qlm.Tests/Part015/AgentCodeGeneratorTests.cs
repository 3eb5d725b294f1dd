// Part 015: job 5, a product's integration code (CodeGenerator.GenerateCode): the generator reads the
// target's template (its folder and file names are hidden strings, so they are the numbers the stand-in returns) and
// writes the product's, profile's and licence's settings as directives above the template, whose markers it strips.
extern alias agent;
using System;
using System.IO;
using System.Text;
using QlmLicenseLib;
using QlmServerUtils;
using Xunit;
using CodeGenerator = agent::QlmUIUtils.CodeGenerator;

namespace Qlm.Tests.Part015
{
	public class AgentCodeGeneratorTests
	{
		[Fact]
		public void GeneratedCSharpCode_CarriesTheProductsValues()
		{
			string root = Path.Combine(Path.GetTempPath(), "qlm-codegen-" + Path.GetRandomFileName());
			string folder = Path.Combine(root, "471921", "471937", "471967");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "471954"), "const string Serial = \"[##=[SERIAL_NUMBER]=##]\";");
			try
			{
				QlmProduct product = new QlmProduct { Name = "Demo Product", ID = 7, ProductFile = "DemoProduct.lic.xml" };
				WebServiceProfile wsp = new WebServiceProfile { Name = "local", Url = "http://127.0.0.1:8080/qlmservice" };
				QlmLicense license = new QlmLicense { SerialNumber = "SN-0007", EvaluationDays = 30, LicenseFlags = 5, EncryptionAlgorithm = QlmEncryptionAlgorigthm.None };
				CodeGenerator.DotNetSettings settings = new CodeGenerator.DotNetSettings
				{
					dotNetTarget = CodeGenerator.DotNetTarget.WindowsForms,
					dotNetLanguage = CodeGenerator.DotNetLanguage.CSharp
				};
				string filename = "";

				string code = new CodeGenerator(root).GenerateCode(CodeGenerator.CodeGenTarget.DotNet, settings, product, wsp, license,
					"", false, CodeGenerator.QlmEdition.Pro, ref filename);

				Assert.Equal("471954", filename);
				Assert.Contains("[##=[SERIAL_NUMBER=SN-0007]=##]", code);
				Assert.Contains("[##=[PRODUCT_FILE=DemoProduct.lic.xml]=##]", code);
				Assert.Contains("[##=[EVAL_DAYS=30]=##]", code);
				Assert.Contains("[##=[LICENSE_KEY_BIT_FLAGS=5]=##]", code);
				Assert.Contains("[##=[WS_PROFILE_NAME=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("local")) + "]=##]", code);
				Assert.Contains("[##=[ALLOW_PUBLIC_UPDATES=true]=##]", code);
				Assert.DoesNotContain("EVAL_KEY=", code);
				Assert.EndsWith(Environment.NewLine + "const string Serial = \"SERIAL_NUMBER\";", code);
				// The Docs edition's code carries its docs flag (isDocs read the Enterprise bit)
				code = new CodeGenerator(root).GenerateCode(CodeGenerator.CodeGenTarget.DotNet, settings, product, wsp, license,
					"", false, CodeGenerator.QlmEdition.Docs, ref filename);
				Assert.Contains("[##=[IS_EXPORT_RELEASE=true]=##]", code);
				// and so does Managed C++'s, as its twin VC's and every other target's (its line was missing)
				Directory.CreateDirectory(Path.Combine(root, "474131"));
				File.WriteAllText(Path.Combine(root, "474131", "472006"), "#define SERIAL \"[##=[SERIAL_NUMBER]=##]\"");
				code = new CodeGenerator(root).GenerateCode(CodeGenerator.CodeGenTarget.ManagedCplusplus, null, product, wsp, license,
					"", false, CodeGenerator.QlmEdition.Docs, ref filename);
				Assert.Contains("[##=[IS_EXPORT_RELEASE=true]=##]", code);
				// VB6, whose template the VBA targets share, gets their header too (its code came back empty)
				Directory.CreateDirectory(Path.Combine(root, "472013"));
				File.WriteAllText(Path.Combine(root, "472013", "472063"), "Serial = \"[##=[SERIAL_NUMBER]=##]\"");
				code = new CodeGenerator(root).GenerateCode(CodeGenerator.CodeGenTarget.VB6, null, product, wsp, license, "", false,
					CodeGenerator.QlmEdition.Pro, ref filename);
				Assert.StartsWith("[##=[SERIAL_NUMBER=SN-0007]=##]", code);
				Assert.EndsWith(Environment.NewLine + "Serial = \"SERIAL_NUMBER\"", code);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}

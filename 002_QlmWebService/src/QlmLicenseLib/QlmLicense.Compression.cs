using System;
using System.ServiceModel;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Web;
using System.Text;
using System.Timers;
using System.Security.Cryptography;
using System.Text.Json;
using System.Linq;
using System.Net.Http;
using MelleVio;

using QlmLicenseLib;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        static private int ReadGzipStreamToBuffer(GZipStream stream, ref byte[] buffer)
        {

            const int chkSize = 100;
            int size = 0;
            int max = buffer.Length;
            int tmp = 0;
            while(true)
            {
                tmp = stream.Read(buffer, size, chkSize);
                if (tmp == 0)
                    break;

                size += tmp;
                if (size + chkSize >= max)
                {
                    max *= 2;
                    Array.Resize(ref buffer, max);
                }
            }

            return size;
        }

        private DataSet ParseXmlToDataSet(string dataSet)
        {
            XmlParserContext context = null;
            XmlTextReader reader = null;
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());

            manager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
            context = new XmlParserContext(null, manager, null, XmlSpace.None);
            reader = new XmlTextReader(dataSet, XmlNodeType.Document, context);
            reader.XmlResolver = null;

            DataSet set = new DataSet();
            set.ReadXml(reader, XmlReadMode.Auto);
            return set;
        }

        private string BytesToText(byte[] bytes)
        {

            var cs = new char[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, cs, 0, bytes.Length);
            return new string(cs);
        }

        private void CopyStream(Stream src, Stream dest)
        {
            int numBytes;
            byte[] bytes = new byte[4096];
            while((numBytes = src.Read(bytes, 0, bytes.Length)) != 0)
                dest.Write(bytes, 0, numBytes);
        }

        private void DecompressFile(string inputFile, string outputFile)
        {
            using (FileStream inFile = File.Open(inputFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream outFile = File.Open(outputFile, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream gzTo = new GZipStream(inFile, CompressionMode.Decompress))
                        CopyStream(gzTo, outFile);
                }
            }
        }

        private byte[] CompressStringToBytes(string str)
        {
            using (MemoryStream srcMs = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (MemoryStream destMs = new MemoryStream())
            {
                using (GZipStream gzTo = new GZipStream(destMs, CompressionMode.Compress))
                    CopyStream(srcMs, gzTo);
                return destMs.ToArray();
            }
        }

        private string DecompressBytesToString(byte[] bytes)
        {
            using (MemoryStream srcMs = new MemoryStream(bytes))
            using(MemoryStream outBuffer = new MemoryStream())
            {
                using (GZipStream gzFrom = new GZipStream(srcMs, CompressionMode.Decompress))
                    CopyStream(gzFrom, outBuffer);
                return Encoding.UTF8.GetString(outBuffer.ToArray());
            }
        }

        private string DecodeMultibyteString(string s)
        {
            if (enableMultibyte)
            {
                byte[] bytes;
                bytes = Encoding.UTF8.GetBytes(s);

                if (bytes.Length == s.Length)
                    return s;

                return Convert.ToBase64String(bytes);
            }
            return s;
        }

        private bool IsLicenseValid { get { return true; } }
        private bool IsTrialValid { get { return true; } }

        private bool CanUseOfflineLicense()
        {
            return true;
        }
        
        private bool CanUseLicenseFile()
        {
            return true;
        }

        private bool IsLicensed { get { return !HasAnyFlag(netLicenseMgr.Status, 8); } }
        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get { return licenseEngineLibrary; }
            set { licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
        }
        public string ProductName { get { return productName; } set { productName = value; } }

        public string SdkLicense
        {
            set
            {
                if(!String.IsNullOrEmpty(value))
                    sdkLicense = value.Replace("https://", "");
                else
                    sdkLicense = value;
            }
        }

        public string  ComputerIdentifier
        {
            get { return computerID; }
            set { computerID = value; }
        }

        public int MaxDaysOffline
        {
            get { return maxDaysOffline; }
            set { maxDaysOffline = value; }
        }
        public int MaxDaysOfflineDuringTrial
        {
            get { return maxDaysOfflineDuringTrial; }
            set { maxDaysOfflineDuringTrial = value; }
        }
        public bool MaxDaysOfflineTimerEnabled
        {
            get { return maxDaysOfflineTimerEnabled; }
            set { maxDaysOfflineTimerEnabled = value; }
        }
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction
        {
            get { return offlinePeriodExceededAction; }
            set { offlinePeriodExceededAction = value; }
        }

        public bool ValidateOnServer
        {
            get { return validateOnServer; }
            set
            {
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    RestartTimer();
                }
            }
        }

        public bool PublishAnalytics
        {
            get { return publishAnalytics; }
            set { publishAnalytics = value; }
        }

        public bool DownloadLicenseFile
        {
            get { return downloadLicenseFile; }
            set { downloadLicenseFile = value; }
        }

        public bool DownloadProductProperties
        {
            get { return downloadProductProperties; }
            set { downloadProductProperties = value; }
        }

        public string RsaPublicKey
        {
            get { return rsaPublicKey; }
            set { rsaPublicKey = value; }
        }

        public string PreviousRsaPublicKeys
        {
            get { return previousRsaPublicKeys; }
            set { previousRsaPublicKeys = value; }
        }

        public string PreviousPublicKeys
        {
            get { return previousPublicKeys; }
            set { previousPublicKeys = value; }
        }


        public bool ValidateDllIntegrity
        {
            get { return validateIntegrity; }
            set { validateIntegrity = value; }
        }

        public string ApplicationVersion
        {
            get
            {
                if (String.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        Assembly a = Assembly.GetEntryAssembly();
                        if (a != null)
                        {
                            AssemblyName an = a.GetName();
                            if (an != null)
                            {
                                if (an.Version != null)
                                {
                                    return an.Version.ToString();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogEvent(EQlmLogType.Error, 640, "Error", "Could not retrieve disk id for " + e.ToString());
                    }
                }
                return applicationVersion;
            }
            set
            {
                applicationVersion = value;
            }
        }

		public int QlmTimerFrequency
        {
            get
            {
                return qlmTimerFrequency;
            }
            set
            {
                if (IsBratelorHostedServer(DefaultWebServiceUrl))
                {
                    if (!SimulateNoConnectivity)
                    {
                        // The Bratelor Hosted Server requires a minimum interval.
                        if (value < minTimerFrequencyHostedServers)
                            value = minTimerFrequencyHostedServers;
                    }
                }
                else
                {
                    if (value < 60)
                    {
                        if (!SimulateNoConnectivity)
                        {
                            if(value != -1)
                                value = 60;
                        }
                    }
                }

                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    RestartTimer();
                }
            }
        }

        public int QlmTimerDelayStart
        {
            get
            {
                return qlmTimerDelayStart;
            }
            set
            {
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    RestartTimer();
                }
            }
        }

        private void RestartTimer()
        {
            // Dispose previous timer, if any.
            if (qlmTimer != null)
            {
                try
                {
                    qlmTimer.Dispose();
                }
                catch { }
            }

            //Start new one...if enabled.
            try
            {
                if (qlmTimerFrequency != -1)
                {
                    if (validateOnServer) // Only start timer if ValidateOnServer set to true.
                    {
                        int dueTime = (qlmTimerDelayStart * 1000 * 60);
                        int period = (qlmTimerFrequency * 1000 * 60);
                        LogEvent(EQlmLogType.Debug, 600, "QLM Log" ,String.Format("Start Ping Server, DueTime={0}, Period={1}, SetPeriod={2}", dueTime, period, qlmTimerFrequency));
                        qlmTimer = new System.Threading.Timer(QlmTimerEvent, this, (dueTime), (period));
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(EQlmLogType.Error, 605, "QLM Log", "StartQlmTimer " + String.Format("DelayStart : {0}, Freq : {1}", qlmTimerDelayStart,  qlmTimerFrequency) + ", exception: " + ex.ToString());
            }
        }

        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType returnedlicenseType = ELicenseType.Undefined;
            if (engineVersion == StringTable.GetResourceString(270159))
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        returnedlicenseType = ELicenseType.Activation;
                        break;

                    case ELicenseModel.permanent_cloud:
                        returnedlicenseType = ELicenseType.PermanentCloudActivation;
                        break;

                    case ELicenseModel.trial_cloud:
                        returnedlicenseType = ELicenseType.TrialCloudActivation;
                        break;

                    case ELicenseModel.trial_floating:
                        returnedlicenseType = ELicenseType.TrialFloatingActivation;
                        break;

                    case ELicenseModel.trial:
                        returnedlicenseType = ELicenseType.TrialActivation;
                        break;

                    case ELicenseModel.subscription:
                        returnedlicenseType = ELicenseType.SubscriptionActivation;
                        break;

                    case ELicenseModel.permanent_floating:
                        returnedlicenseType = ELicenseType.PermanentFloatingActivation;
                        break;

                    case ELicenseModel.subscription_cloud:
                        returnedlicenseType = ELicenseType.SubscriptionCloudActivation;
                        break;

                    case ELicenseModel.subscription_floating:
                        returnedlicenseType = ELicenseType.SubscriptionFloatingActivation;
                        break;

                    case ELicenseModel.unknown:
                    default:
                        returnedlicenseType = ELicenseType.Activation;
                        break;
                }
            }
            else
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_cloud:
                    case ELicenseModel.permanent_floating:
                        returnedlicenseType = ELicenseType.Activation;
                        break;

                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        returnedlicenseType = ELicenseType.TrialActivation;
                        break;

                    case ELicenseModel.unknown:
                    default:
                        returnedlicenseType = ELicenseType.Activation;
                        break;
                }
            }
            return returnedlicenseType;
        }
    }
}

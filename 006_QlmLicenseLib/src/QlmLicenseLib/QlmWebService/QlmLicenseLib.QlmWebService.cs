/*
 * Wraps the generated SOAP client for the QLM license service and adds settable Url, Credentials
 * and Timeout properties that are mapped onto the client's endpoint and credential objects. Set
 * these before making calls.
 */
namespace QlmLicenseLib.QlmWebService {
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmService : QlmAspService.QlmServiceSoapClient {
        /// <param name="endpointConfiguration">パラメータ</param>
        public QlmService(QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) :
                base(endpointConfiguration) {
        }

        /// <param name="binding">パラメータ</param>
        /// <param name="remoteAddress">パラメータ</param>
        public QlmService(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        /// <summary>接続先URLの取得/設定</summary>
        public string Url {
            get {
                var value = this.Endpoint.Address.ToString();
                return value;
            }
            set {
                // Replaces the endpoint address, so the value is parsed as a URI.
                this.Endpoint.Address = new System.ServiceModel.EndpointAddress(value);
            }
        }

        /// <summary>パスワード付きクレデンシャルの設定</summary>
        public System.Net.NetworkCredential Credentials {
            set {
                this.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", value.Domain, value.UserName);
                this.ClientCredentials.UserName.Password = value.Password;
            }
        }

        /// <summary>プロキシ設定の指定</summary>
        public System.Net.IWebProxy Proxy {
            set {
            }
        }

        /// <summary>タイムアウト時間（ミリ秒）の設定</summary>
        public int Timeout {
            set {
                // A negative value means no limit, and 30000 becomes 30 seconds. Only the send
                // timeout is changed.
                this.Endpoint.Binding.SendTimeout = value < 0 ? System.TimeSpan.MaxValue : System.TimeSpan.FromMilliseconds(value);
            }
        }
    }
}

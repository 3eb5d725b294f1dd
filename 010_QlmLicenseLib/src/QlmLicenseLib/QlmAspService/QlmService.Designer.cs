namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Threading;
    using System.Xml.Serialization;
    
    public partial class QlmService : SoapHttpClientProtocol {
        
        public event UpdateProductLatestVersionInformationCompletedEventHandler UpdateProductLatestVersionInformationCompleted {
            add {
                UpdateProductLatestVersionInformationCompletedEventHandler current = updateProductLatestVersionHandler;
                UpdateProductLatestVersionInformationCompletedEventHandler original;
                do {
                    original = current;
                    UpdateProductLatestVersionInformationCompletedEventHandler combined = (UpdateProductLatestVersionInformationCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref updateProductLatestVersionHandler, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                UpdateProductLatestVersionInformationCompletedEventHandler current = updateProductLatestVersionHandler;
                UpdateProductLatestVersionInformationCompletedEventHandler original;
                do {
                    original = current;
                    UpdateProductLatestVersionInformationCompletedEventHandler reduced = (UpdateProductLatestVersionInformationCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref updateProductLatestVersionHandler, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
        
        public event UploadProductsEx2CompletedEventHandler UploadProductsEx2Completed {
            add {
                UploadProductsEx2CompletedEventHandler current = uploadProductsEx2Completed;
                UploadProductsEx2CompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsEx2CompletedEventHandler combined = (UploadProductsEx2CompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsEx2Completed, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                UploadProductsEx2CompletedEventHandler current = uploadProductsEx2Completed;
                UploadProductsEx2CompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsEx2CompletedEventHandler reduced = (UploadProductsEx2CompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsEx2Completed, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
        
        public event UploadProductsExCompletedEventHandler UploadProductsExCompleted {
            add {
                UploadProductsExCompletedEventHandler current = uploadProductsExCompleted;
                UploadProductsExCompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsExCompletedEventHandler combined = (UploadProductsExCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsExCompleted, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                UploadProductsExCompletedEventHandler current = uploadProductsExCompleted;
                UploadProductsExCompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsExCompletedEventHandler reduced = (UploadProductsExCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsExCompleted, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
        
        public event UploadProductsCompletedEventHandler UploadProductsCompleted {
            add {
                UploadProductsCompletedEventHandler current = uploadProductsCompleted;
                UploadProductsCompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsCompletedEventHandler combined = (UploadProductsCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsCompleted, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                UploadProductsCompletedEventHandler current = uploadProductsCompleted;
                UploadProductsCompletedEventHandler original;
                do {
                    original = current;
                    UploadProductsCompletedEventHandler reduced = (UploadProductsCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadProductsCompleted, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
        
        public event UploadQueriesCompletedEventHandler UploadQueriesCompleted {
            add {
                UploadQueriesCompletedEventHandler current = uploadQueriesCompleted;
                UploadQueriesCompletedEventHandler original;
                do {
                    original = current;
                    UploadQueriesCompletedEventHandler combined = (UploadQueriesCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadQueriesCompleted, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                UploadQueriesCompletedEventHandler current = uploadQueriesCompleted;
                UploadQueriesCompletedEventHandler original;
                do {
                    original = current;
                    UploadQueriesCompletedEventHandler reduced = (UploadQueriesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadQueriesCompleted, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
        
        public event DownloadServerPropertiesCompletedEventHandler DownloadServerPropertiesCompleted {
            add {
                DownloadServerPropertiesCompletedEventHandler current = downloadServerPropertiesCompleted;
                DownloadServerPropertiesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadServerPropertiesCompletedEventHandler combined = (DownloadServerPropertiesCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref downloadServerPropertiesCompleted, combined, original);
                } while (!ReferenceEquals(current, original));
            }
            remove {
                DownloadServerPropertiesCompletedEventHandler current = downloadServerPropertiesCompleted;
                DownloadServerPropertiesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadServerPropertiesCompletedEventHandler reduced = (DownloadServerPropertiesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref downloadServerPropertiesCompleted, reduced, original);
                } while (!ReferenceEquals(current, original));
            }
        }
    }
}

/*
 * Receives event messages through IQBEventCallback.inform, builds an InvoiceData record for the
 * invoice that a received payment was applied to, and posts it as JSON to the configured service
 * URL. inform reads the event's TxnID, and getSalesOrder then retries a single lookup up to three
 * times. That lookup opens a session, queries the payment, the invoice, its customer and each
 * line's item, and closes the session in finally. processItem and processNonInventoryItem decide
 * line by line whether each line is included. Subscription values read from invoice custom fields
 * are kept in instance fields, which httpPost turns into query parameters and then clears. The
 * request and response fields are shared by these methods, so calls on one object must not
 * overlap.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using Newtonsoft.Json;
using QBSDKEVENTLib;
using QBFC13Lib;
using System.Diagnostics;
using System.Reflection;

using QLM.Internal;
using log4net;
using System.Linq;

namespace ZenvoTor
{
    /// <summary>
    /// Extension helpers that set log4net's EventID thread property for a single log call and reset
    /// it to 0 afterward, so later entries on the same thread do not inherit the previous ID.
    /// Callers here use them in static form, e.g. LogUtils.Info(log, 5, text).
    /// </summary>
    public static class LogUtils
    {
        
        public static void Info (this ILog logger, int eventId, object message)
        {            
            log4net.ThreadContext.Properties["EventID"] = eventId;            
            logger.Info(message);
            log4net.ThreadContext.Properties["EventID"] = 0;
        }

        /// <summary>
        /// Same pattern as Info, with the exception passed to the logger along with the message.
        /// </summary>
        public static void Error (this ILog logger, int eventId, object message, Exception exception)
        {            
            log4net.ThreadContext.Properties["EventID"] = eventId;
            logger.Error(message, exception);
            log4net.ThreadContext.Properties["EventID"] = 0;
        }
        
    }
    
    /// <summary>
    /// The Guid and ProgId identify this class to COM clients. With ClassInterfaceType.None no
    /// class interface is generated, so callers reach the class through IQBEventCallback.
    /// </summary>
    [Guid("62447F81-C195-446f-8201-94F0614E49D5")]
    [ProgId("ZenvoTor.EventHandlerObj")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EventHandlerObj : ReferenceCountedObjectBase, IQBEventCallback
    {
        /// <summary>
        /// One logger per type, named from the declaring type found through reflection during
        /// static initialization.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Subscription values copied from the invoice's custom fields in getSalesOrder and read by
        /// httpPost to build the query string. httpPost's finally block sets them back to null
        /// after each post attempt.
        /// </summary>
        public string _is_expdate;
        public string _is_subscriptionid = null;
        public string _is_subscription_email = null;
        public string _is_subscription_fullname = null;
        public string _is_subscription_type = null;
        /// <summary>
        /// Makes Newtonsoft.Json write DateTime values in the \/Date(ticks)\/ form instead of ISO
        /// 8601, which affects IssuedOn, DueOn, PaidOn and ExpiresOn in the posted JSON.
        /// </summary>
        private JsonSerializerSettings _jsonSettings = new JsonSerializerSettings() { DateFormatHandling = DateFormatHandling.MicrosoftDateFormat };

        public EventHandlerObj()
		{
            LogUtils.Info(log, 150, "EventHandlerObj called.");
        }

        ~EventHandlerObj()
        {
        }

        /// <summary>
        /// Session objects kept as fields and reused by getSalesOrder, processItem and
        /// processNonInventoryItem. The item checks clear requestMsgSet and append their own query,
        /// so getSalesOrder clears it again before each later request it builds.
        /// </summary>
        QBFC13Lib.IMsgSetRequest    requestMsgSet;
        QBFC13Lib.IMsgSetResponse   responseMsgSet;
        QBFC13Lib.IResponse         response;
        QBFC13Lib.IResponseList     responseList;
        
        /// <summary>
        /// Repeats the single lookup until it returns non-null, waiting one second after every null
        /// result, including the last one. With attempts = 3 and no result, that means three
        /// lookups and about three seconds of waiting. Null also means no invoice or no qualifying
        /// lines, so those cases are retried as well.
        /// </summary>
        private InvoiceData getSalesOrder(string txnID, int attempts)
        {
            InvoiceData jLog = null;
            for(int i = 0;i < attempts;i++)
            {
                jLog = this.getSalesOrder(txnID);
                if(jLog != null)
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }
            return jLog;
        }

        /// <summary>
        /// COM callback for each event. Every exception, including the WebException that httpPost
        /// rethrows, is logged here and not passed back to the caller. Non-data events pass through
        /// without any work.
        /// </summary>
        public void inform(string strMessage)
        {
            LogUtils.Info(log, 155, "EventHandlerObj.inform called.");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strMessage);

                // Uses the first child of the first QBXMLEvents element; if that element is
                // missing, Item(0) is null and the access throws into the catch below.
                XmlNode passNode = doc.GetElementsByTagName("QBXMLEvents").Item(0).FirstChild;

                // Check if this is a data event
                if (passNode.Name == "DataEvent")
                {
                    // Get transaction ID
                    var txnID = passNode.SelectSingleNode("TxnEvent").SelectSingleNode("TxnID").InnerText.ToString();
                    // getSalesOrder treats this TxnID as a received-payment transaction ID, not an
                    // invoice ID.
                    LogUtils.Info(log, 5, "txnID: " + txnID);

                    // Get Sales Order Information from QB
                    InvoiceData salesOrder = getSalesOrder(txnID, 3);

                     // Null covers a payment with no applied invoice, an invoice with no
                     // qualifying lines, and failures that occur before the InvoiceData object
                     // exists. A partial object from a later failure still goes on to be posted.
                     if(salesOrder == null)
                    {
                        LogUtils.Info(log, 10, "Invoice does not exist");
                        return;
                    }

                    // POST Sales Order Information to the web service
                    LogUtils.Info(log, 160, "Serializing sales object.");
                    var jsonFormat = JsonConvert.SerializeObject(salesOrder, _jsonSettings);
                    LogUtils.Info(log, 165, "Posting order.");
                    // httpPost appends the webhook path and the subscription parameters gathered
                    // during the lookup to this base URL, so it must run before the next lookup
                    // overwrites those fields.
                    httpPost(QlmFenriVexService.Properties.Settings.Instance.serviceURL, jsonFormat);

                }

            }
            catch(Exception ex)
            {
                LogUtils.Error(log, 170,"EventHandlerObj.inform exception.", ex);            
            }
        }

        /// <summary>
        /// Runs one full session and returns the invoice record, or null. Each step replaces the
        /// single request in requestMsgSet: the payment by ID, the first invoice it was applied to,
        /// that invoice's customer, then one item query per line, with processItem or
        /// processNonInventoryItem adding their own query. Failures before jlog is created give
        /// null; later ones are logged and may leave jlog.lines null while jlog is still returned.
        /// </summary>
        private InvoiceData getSalesOrder(string txnID)
        {
            // These flags let the finally block end the session and close the connection only if
            // each was actually opened; a throw from BeginSession still closes the connection.
            bool sessionBegun = false;
            bool connectionOpen = false;
            QBSessionManager sessionManager = null;

            InvoiceData jlog = null;
            List<Statement> StatementList = new List<Statement>();
            List<LineItem> DetailList = new List<LineItem>();
            Statement statement = null;

			string invoiceID = null;

            try
            {
                //Create the session Manager object
                sessionManager = new QBSessionManager();

                //Create the message set request object to hold our request
                requestMsgSet = sessionManager.CreateMsgSetRequest("US", 13, 0);
                // With roeContinue, an error in one request does not stop later requests in the
                // same set. Each set here holds one request, so failures show up in the response
                // status and Detail that are read afterward.
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;

                //Connect to FenriVex and begin a session
                sessionManager.OpenConnection("", AppConstants.ProductName);
                connectionOpen = true;
                sessionManager.BeginSession("", ENOpenMode.omDontCare);
                sessionBegun = true;

                //Prepare the request to get the received payment by ID
                IReceivePaymentQuery ReceivePaymentQuery = requestMsgSet.AppendReceivePaymentQueryRq();

				ReceivePaymentQuery.ORTxnQuery.TxnIDList.Add(txnID);
                
                // include this data in the output
                ReceivePaymentQuery.IncludeLineItems.SetValue(true);


				responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
                // If the payment query returns no data, Detail is null and GetAt throws into the
                // outer catch. The method then returns null, and the retry loop tries again.
                IReceivePaymentRet receivePaymentRet = ((IReceivePaymentRetList)response.Detail).GetAt(0);

                // Find the invoice the payment was applied to
                if (receivePaymentRet.AppliedToTxnRetList != null)
                {
                    // Takes the first applied transaction whose type is an invoice. E.g. for
                    // applied transactions [charge, invoice A, invoice B] the result is A, so a
                    // payment split over several invoices reports only the first.
                    for (int i = 0; i < receivePaymentRet.AppliedToTxnRetList.Count; i++)
                    {
                        IAppliedToTxnRet invoice = receivePaymentRet.AppliedToTxnRetList.GetAt(i);
                        var invoiceTxnId = invoice.TxnID.GetValue();
                        if (invoice.TxnType.GetValue().Equals(ENTxnType.ttInvoice))
                        {
                            invoiceID = invoiceTxnId;
                            break;
                        }
                    }
                }

                // If we didn't get an invoice job done
                if (invoiceID == null)
                {
                    // Returning here still runs the finally block, which ends the session and
                    // closes the connection.
                    return null;
                }

                // Setup next RQ
                requestMsgSet.ClearRequests();
                // ClearRequests has removed the payment query, so the next DoRequests sends only
                // the invoice query; OnError is set again for the new request.
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                
                var InvoiceQueryRq = requestMsgSet.AppendInvoiceQueryRq();
                //Set req for specific id                
                InvoiceQueryRq.ORInvoiceQuery.TxnIDList.Add(invoiceID);                
                InvoiceQueryRq.IncludeLineItems.SetValue(true);
                InvoiceQueryRq.IncludeLinkedTxns.SetValue(true);
                // Owner ID 0 asks for the invoice's public custom fields, which the DataExtRetList
                // loop below reads into the subscription fields.
                InvoiceQueryRq.OwnerIDList.Add("0");


				responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                response = responseMsgSet.ResponseList.GetAt(0);
                IInvoiceRet invoiceRet = ((IInvoiceRetList)response.Detail).GetAt(0);

                jlog = new InvoiceData();
				jlog.details = null;

                // Get customer detail
                ICustomerRet receiveCustomerRet = null;
                // The customer query runs only when the invoice references a customer; otherwise
                // receiveCustomerRet stays null.
                if (invoiceRet.CustomerRef.ListID != null)
                {
                    LogUtils.Info(log, 15, "receiveCustomerRet is not null.");
                    // Setup next RQ
                    requestMsgSet.ClearRequests();
                    requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                    var custRq = requestMsgSet.AppendCustomerQueryRq();
                    custRq.ORCustomerListQuery.ListIDList.Add(invoiceRet.CustomerRef.ListID.GetValue());
                    responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                    responseList = responseMsgSet.ResponseList;
                    response = responseList.GetAt(0);
                    receiveCustomerRet = ((ICustomerRetList)response.Detail).GetAt(0);
                    // Cleared so the shared fields no longer point at the customer response.
                    response = null;
                    responseList = null;

                }




                if (invoiceRet != null)
                {

                    // Get Address and Custom Fields

                    // Get Invoice definitions
                    if (invoiceRet.DataExtRetList != null)
                    {
                        // Custom fields are matched by exact, case-sensitive name. Unknown names
                        // are ignored, a later field with the same name overwrites an earlier one,
                        // and a field whose read throws is skipped by the empty catch.
                        for (int j = 0; j < invoiceRet.DataExtRetList.Count; j++)
                        {
                            try
                            {
                                IDataExtRet DataExt = invoiceRet.DataExtRetList.GetAt(j);
                                var value = DataExt.DataExtValue.GetValue();
                                switch (DataExt.DataExtName.GetValue())
                                {
                                    case "Subscription_ID":
                                        _is_subscriptionid = value;
                                        break;
                                    case "Subscription_Type":
                                        _is_subscription_type = value;
                                        break;
                                    case "Subscription_ExpiryDate":
                                        _is_expdate = value;
                                        break;
                                    case "Subscription_Email":
                                        _is_subscription_email = value;
                                        break;
                                    case "Subscription_Name":
                                        _is_subscription_fullname = value;
                                        break;
                                    default:
                                        break;
                                }
                                
                            }
                            catch
                            {
                            }
                        }
                    }




                    // Save billing address - (Company, Address, City, State, PostalCode, Country, Email, Fax, Firstname, Name, Middle, Lname, 1st Address, 2nd Addr, POBox)
                    //
                    Contact billingAddress = null;
                    Header shippingAddress = null;
                    // Custom-field values take priority; the customer record is used only when
                    // they are null or empty. E.g. with no Subscription_Name and a customer whose
                    // first name is A and last name is B, the result is "A B"; a missing part
                    // leaves a stray space, such as " B".
                    String is_email = _is_subscription_email;
                    if (string.IsNullOrEmpty(is_email) && receiveCustomerRet != null) { is_email = receiveCustomerRet.Email?.GetValue(); }
                    String is_fullname = _is_subscription_fullname;
                    if (string.IsNullOrEmpty(is_fullname) && receiveCustomerRet != null) { is_fullname = $"{receiveCustomerRet.FirstName?.GetValue()} {receiveCustomerRet.LastName?.GetValue()}"; }
					String company;
					String addr1;
					String addr2;
					String addr3;

					if (QlmFenriVexService.Properties.Settings.Instance.useAddress1AsCompanyName)
                    {
                        company = invoiceRet.BillAddress?.Addr1?.GetValue();
                        addr1 = invoiceRet.BillAddress?.Addr2?.GetValue();
                        addr2 = invoiceRet.BillAddress?.Addr3?.GetValue();
                        addr3 = invoiceRet.BillAddress?.Addr4?.GetValue();
                    } else
                    {
						company = receiveCustomerRet.CompanyName?.GetValue();
						addr1 = invoiceRet.BillAddress?.Addr1?.GetValue();
						addr2 = invoiceRet.BillAddress?.Addr2?.GetValue();
						addr3 = invoiceRet.BillAddress?.Addr3?.GetValue();
					}



                    // The Contact is built only when a bill address exists. If building it throws,
                    // the error is logged, billingAddress stays null, and the statement is still
                    // created with a null Contact.
                    if(invoiceRet.BillAddress != null)
                    {
                        try
                        {
                            billingAddress = new Contact(
											 addr1,
											 addr2,
											 addr3,
											 invoiceRet.BillAddress.City?.GetValue(),
											 company,
											 invoiceRet.BillAddress.Country?.GetValue(),
											 is_email,
											 receiveCustomerRet.Fax?.GetValue(),
											 is_fullname,
											 receiveCustomerRet.MiddleName?.GetValue(),
											 receiveCustomerRet.Phone?.GetValue(),
											 invoiceRet.BillAddress.PostalCode?.GetValue(),
											 invoiceRet.BillAddress.State?.GetValue(),
											 null,
											 null);
                        }catch(Exception ex)
                        {
                            LogUtils.Error(log, 20, "Billing Address processing error.", ex);
                        }
                    }

                    //
                    // Save order details
                    // address, amountlinetotal, amounttax, misc, customamount, customqty, description, discountamount, discountpercent, extendedamount, paymentinstallment, quantity, saleitemcode
                    //
                    if (invoiceRet.ORInvoiceLineRetList.Count > 0)
                    {                        
                        // Reset for every line; a line whose item is neither a non-inventory item
                        // nor a service item keeps false and is left out.
                        bool processInvoiceItem = false;
                        try
                        {
                            LogUtils.Info(log, 25, $"Found {invoiceRet.ORInvoiceLineRetList.Count} items in invoice {invoiceRet.TxnID.GetValue()}");
                            for (int i = 0; i < invoiceRet.ORInvoiceLineRetList.Count; i++)
                            {
                                var orInvoice = invoiceRet.ORInvoiceLineRetList.GetAt(i);  
                                // Each line needs its own item query to learn the item's kind, and
                                // the set is cleared so only this query is sent. An exception on
                                // any one line, such as a missing ItemRef, reaches the catch
                                // around the whole loop and ends processing of the remaining
                                // lines.
                                requestMsgSet.ClearRequests();
                                requestMsgSet.AppendItemQueryRq().ORListQuery.ListIDList.Add(orInvoice.InvoiceLineRet.ItemRef.ListID.GetValue());
                                responseMsgSet = sessionManager.DoRequests(requestMsgSet);   
                                response = responseMsgSet.ResponseList.GetAt(0);
                                IORItemRet invItem = ((IORItemRetList)response.Detail).GetAt(0);



                                processInvoiceItem = false;
                                if (invItem.ItemNonInventoryRet != null)
                                {
                                    LogUtils.Info(log, 145, $"Processing non inventory part item {i} in invoice {invoiceRet.TxnID.GetValue()}. Type: {orInvoice.ortype}");
                                    // The literal is the custom-field name that must be set to 1
                                    // on the item when processQlmItemsOnly is on.
                                    processInvoiceItem = this.processNonInventoryItem(sessionManager, orInvoice, "QLM");

                                } else if (invItem.ItemServiceRet != null)
                                {
                                    LogUtils.Info(log, 146, $"Processing service item {i} in invoice {invoiceRet.TxnID.GetValue()}. Type: {orInvoice.ortype}");
                                    processInvoiceItem = this.processItem(sessionManager, orInvoice, "QLM");

                                }
                               

                                // Filter out items that don't need processing
                                if (processInvoiceItem)
                                {
                                    // Populate invoice detail
                                    double quantity = 1;
                                    // A line without a Quantity makes .Value throw; the error is
                                    // logged and the default of 1 is kept, so such a line is
                                    // posted with quantity 1.
                                    try
                                    {
                                        double? lineQuantity = orInvoice.InvoiceLineRet.Quantity?.GetValue();
                                        quantity = lineQuantity.Value;
                                    }
                                    catch(Exception ex)
                                    {
                                        LogUtils.Error(log, 175, "Exception getting quantity.", ex);
                                    }

                                    // Zero or negative quantities are left out; e.g. a line with
                                    // quantity -2 adds nothing to DetailList.
                                    if (quantity > 0)
                                    {
                                        // Both amounts are fixed at 0.0, and every line of the
                                        // invoice carries the same subscription ID and type, taken
                                        // from the invoice's custom fields.
                                        DetailList.Add(new LineItem(
                                                        orInvoice.InvoiceLineRet.TxnLineID?.GetValue(),
                                                        null,
                                                        orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue(), //Setting to be the product Name as description is not reliable
                                                        0.0,
                                                        0.0,
                                                        quantity,
                                                        orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue(),
                                                        _is_subscriptionid,
                                                        _is_subscription_type));

                                    }
                                }
                            }
                        }catch(Exception ex)
                        {
                            LogUtils.Error(log, 30, "Error in order details processing.", ex);
                        }
                    }

                    // If there are no items that need processing don't go any further
                    if (DetailList == null || DetailList.Count == 0)
                    {
                        // Null here makes the retry in getSalesOrder(txnID, attempts) run again;
                        // after the last attempt, inform logs that the invoice does not exist.
                        LogUtils.Info(log, 35, "There were no items in the invoice that needed processing.");
                        return null;
                    }


                    //
                    // Save shipping address - (Company, Address, City, State, PostalCode, Country, Email, Fax, Firstname, Name, Middle, Lname, 1st Address, 2nd Addr, POBox)
                    // 
                    if (invoiceRet.ShipAddress != null)
                    {
                        // As with the billing address, a failure is logged and shippingAddress
                        // stays null. The company here always comes from the customer record,
                        // whatever useAddress1AsCompanyName is set to.
                        try
                        {
                            shippingAddress = new Header(
                                                    invoiceRet.ShipAddress.Addr1?.GetValue(),
                                                    invoiceRet.ShipAddress.Addr2?.GetValue(),
                                                    invoiceRet.ShipAddress.Addr3?.GetValue(),
                                                    invoiceRet.ShipAddress.City?.GetValue(),
													receiveCustomerRet.CompanyName?.GetValue(),
                                                    invoiceRet.ShipAddress.Country?.GetValue(),
                                                    is_email,
                                                    receiveCustomerRet.Fax?.GetValue(),
                                                    receiveCustomerRet.FirstName?.GetValue(),
                                                    receiveCustomerRet.FirstName?.GetValue() + " " + receiveCustomerRet.LastName?.GetValue(),
                                                    null,
                                                    receiveCustomerRet.LastName?.GetValue(),
                                                    null,
                                                    receiveCustomerRet.Phone?.GetValue(),
                                                    invoiceRet.ShipAddress.PostalCode?.GetValue(),
                                                    null,
                                                    null,
                                                    null);
                        }catch(Exception ex)
                        {
                            LogUtils.Error(log, 40, "Shipping Address processing error.", ex);
                        }
                    }


                    
                    //
                    // Save invoice/transaction
                    //                          
                    try
                    {
                         // Many invoice values go into properties with unrelated names, as the
                         // trailing comments show: the currency reference into Postcode, RefNumber
                         // into Status, Subtotal into Tax and IsTaxIncluded into IsPaid.
                         // TimeCreated, DueDate, TimeModified, ShipDate and Subtotal are read
                         // without null checks, so a missing one throws into the catch below;
                         // jlog.lines then stays null while jlog is still returned.
                         statement = new Statement
                         {
                                        Summary = null,
                                        OpeningBalance = invoiceRet.AppliedAmount != null ? invoiceRet.AppliedAmount.GetValue() : 0.0, // AppliedAmount
                                        ClosingBalance = invoiceRet.BalanceRemaining != null ? invoiceRet.BalanceRemaining.GetValue() : 0.0, // BalanceRemaining
                                        Contact = billingAddress,
                                        Currency = null,
                                        IssuedOn = invoiceRet.TimeCreated.GetValue(), // TimeCreated
                                        Region = null,
                                        Postcode = invoiceRet.CurrencyRef?.FullName.GetValue(), // CurrencyRef
                                        Quantity = -1,
                                        Rank = -1,
                                        DueOn = invoiceRet.DueDate.GetValue(), // DueDate
                                        Description = invoiceRet.TxnID?.GetValue(),
                                        IsPaid = invoiceRet.IsTaxIncluded != null ? invoiceRet.IsTaxIncluded.GetValue() : false,
                                        PaidOn = invoiceRet.TimeModified.GetValue(), // TimeModified
                                        Owner = invoiceRet.Memo?.GetValue(),
                                        Lines = DetailList,
                                        Status = invoiceRet.RefNumber?.GetValue(), // RefNumber
                                        Category = "Paid",
                                        Header = shippingAddress,
                                        ExpiresOn = invoiceRet.ShipDate.GetValue(), // ShipDate
                                        Prefix = "1",
                                        Suffix = invoiceRet.ShipMethodRef?.FullName.GetValue(), // ShipMethodRef
                                        Memo = "1",
                                        Footnote = "",
                                        Rate = 0.0,
                                        Tax = invoiceRet.Subtotal.GetValue(), // Subtotal
                                        Subtotal = 0.0,
                                        Total = 0.0,
                                        Discount = 0.0,
                                        Fee = 0.0,
                                        Symbol = "0",
                                        Weight = 0.0,
                                        Margin = 0.0
                         };
                        StatementList.Add(statement);
                        // The list holds exactly one statement, for this invoice.
                        jlog.lines = StatementList;
                    }
                    catch (Exception e)
                    {
                        LogUtils.Error(log, 50, "",e);
                    }

                }
            }
            catch (System.Exception er)
            {
                // Errors that occur after jlog is created are also caught here, so the method can
                // return a partially filled InvoiceData instead of null.
                LogUtils.Error(log, 55, "Error callback.", er);
            }
            finally
            {
                // EndSession comes before CloseConnection, and each call runs only if its matching
                // open step succeeded.
                if (sessionBegun)
                {
                    sessionManager.EndSession();
                }

                if (connectionOpen)
                {
                    sessionManager.CloseConnection();
                }
            }
            return jlog;
        }


        /// <summary>
        /// Decides whether a service-item line is posted. With processQlmItemsOnly off, every line
        /// passes without a query. Otherwise the item is queried with its custom fields and passes
        /// only if one field's name equals ItemField, ignoring case, and its value is exactly "1".
        /// E.g. with ItemField "QLM", a field named Qlm set to "1" passes, but one set to "true" or
        /// "Yes" does not.
        /// </summary>
        private bool processItem(QBSessionManager sessionManager, IORInvoiceLineRet orInvoice, string ItemField)
        {
            bool valid = false;
            // This check comes first, so when all items are processed no request is sent and the
            // shared request set is left untouched.
            if (!QlmFenriVexService.Properties.Settings.Instance.processQlmItemsOnly)
            {
                LogUtils.Info(log, 60, string.Format("Process all items detected."));
                return true;
            }
            try
            {
                string ItemName = orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue();
                ItemField = ItemField.ToUpper();

                LogUtils.Info(log, 65, $"Checking if item {ItemName} needs processing.");

                requestMsgSet.ClearRequests();
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemServiceQuery itemRq = requestMsgSet.AppendItemServiceQueryRq();
                string ItemListId = orInvoice.InvoiceLineRet.ItemRef.ListID.GetValue();
                itemRq.ORListQueryWithOwnerIDAndClass.ListIDList.Add(ItemListId);
                // Owner ID 0 requests the item's public custom fields, which the loop below
                // searches.
                itemRq.OwnerIDList.Add("0");

                LogUtils.Info(log, 70, "Item ref: " + orInvoice.InvoiceLineRet.ItemRef?.ListID.GetValue());
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                responseList = responseMsgSet.ResponseList;
                // A null response list ends the check with false before any response is read.
                if (responseList == null)
                {
                    LogUtils.Info(log, 75, $"Skipping this item. Response List is null for item: {ItemName}.");
                    return false;
                }
                LogUtils.Info(log, 80, "responseList count: " + responseList.Count.ToString());
                // Only the first response is read, since the set holds just this one query.
                response = responseList.GetAt(0);

                //check the status code of the response, 0=ok, >0 is warning
                if (response.StatusCode >= 0)
                {
                    //the request-specific response is in the details, make sure we have some
                    if (response.Detail != null)
                    {
                        //make sure the response is the type we're expecting
                        ENResponseType responseType = (ENResponseType)response.Type.GetValue();
                        if (responseType == ENResponseType.rtItemServiceQueryRs)
                        {
                            //upcast to more specific type here, this is safe because we checked with response.Type check above
                            IItemServiceRet invoiceRet = ((IItemServiceRetList)response.Detail).GetAt(0);
                            if (invoiceRet.DataExtRetList != null)
                            {

                                // Stops at the first match, and non-matching fields are only
                                // logged; an item with no custom fields returns false.
                                for (int j = 0; j < invoiceRet.DataExtRetList.Count; j++)
                                {
                                    IDataExtRet DataExt = invoiceRet.DataExtRetList.GetAt(j);
                                    LogUtils.Info(log, 85, "DataExtRet.DataExtName " + DataExt.DataExtName.GetValue());
                                    LogUtils.Info(log, 90, "DataExtRet.DataExtValue  " + DataExt.DataExtValue.GetValue());
                                    var name = DataExt.DataExtName.GetValue().ToUpper();
                                    if (name.Equals(ItemField) && DataExt.DataExtValue.GetValue().Equals("1"))
                                    {
                                        LogUtils.Info(log, 95, $"Found custom Field {ItemField} and it was set to 1. Item {ItemName} will be processed.");
                                        valid = true;
                                        break;
                                    }
                                    else
                                    {
                                        LogUtils.Info(log, 100, $"Found custom field {name}. Next.");
                                    }
                                }
                            }
                            else
                            {
                                LogUtils.Info(log, 105, $"Skipping this item. DataExtRetList is null for item: {ItemName}.");
                            }



                        } 
                        else
                        {
                            LogUtils.Info(log, 110, $"Skipping this item. Response Type is not valid ({responseType}) for item: {ItemName}.");
                        }
                    }
                    else
                    {
                        LogUtils.Info(log, 115, $"Skipping this item. Response Detail is null for item: {ItemName}. Status Code: {response.StatusCode}");
                    }
                }
                else
                {
                    LogUtils.Info(log, 120, $"Skipping this item. Response Status Code is not valid ({response.StatusCode}) for item: {ItemName}.");
                }
            }catch(Exception e)
            {
                // Any exception, such as a missing ItemRef or ListID, is logged and the line is
                // treated as not to be processed.
                LogUtils.Error(log,125,$"Exception processing Item with name: {orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue()}.", e);
            }
            return valid;
        }


        /// <summary>
        /// Mirrors processItem step for step, but queries the item as a non-inventory item and
        /// accepts only a non-inventory query response. getSalesOrder calls it for lines whose item
        /// came back as non-inventory.
        /// </summary>
        private bool processNonInventoryItem(QBSessionManager sessionManager, IORInvoiceLineRet orInvoice, string ItemField)
        {
            bool valid = false;
            if (!QlmFenriVexService.Properties.Settings.Instance.processQlmItemsOnly)
            {
                LogUtils.Info(log, 60, string.Format("Process all items detected."));
                return true;
            }
            try
            {
                string ItemName = orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue();
                // As in processItem, only the field name is compared without regard to case; the
                // value must be exactly "1".
                ItemField = ItemField.ToUpper();

                LogUtils.Info(log, 65, $"Checking if item {ItemName} needs processing.");

                requestMsgSet.ClearRequests();
                requestMsgSet.Attributes.OnError = ENRqOnError.roeContinue;
                IItemNonInventoryQuery itemRq = requestMsgSet.AppendItemNonInventoryQueryRq();
                string ItemListId = orInvoice.InvoiceLineRet.ItemRef.ListID.GetValue();
                itemRq.ORListQueryWithOwnerIDAndClass.ListIDList.Add(ItemListId);
                itemRq.OwnerIDList.Add("0");

                LogUtils.Info(log, 70, "Item ref: " + orInvoice.InvoiceLineRet.ItemRef?.ListID.GetValue());
                responseMsgSet = sessionManager.DoRequests(requestMsgSet);
                responseList = responseMsgSet.ResponseList;
                if (responseList == null)
                {
                    LogUtils.Info(log, 75, $"Skipping this item. Response List is null for item: {ItemName}.");
                    return false;
                }
                LogUtils.Info(log, 80, "responseList count: " + responseList.Count.ToString());
                response = responseList.GetAt(0);
                //check the status code of the response, 0=ok, >0 is warning
                if (response.StatusCode >= 0)
                {
                    //the request-specific response is in the details, make sure we have some
                    if (response.Detail != null)
                    {
                        //make sure the response is the type we're expecting
                        ENResponseType responseType = (ENResponseType)response.Type.GetValue();
                        // A response of any other type is logged, and the line is skipped.
                        if (responseType == ENResponseType.rtItemNonInventoryQueryRs)
                        {
                            //upcast to more specific type here, this is safe because we checked with response.Type check above
                            IItemNonInventoryRet invoiceRet = ((IItemNonInventoryRetList)response.Detail).GetAt(0);
                            if (invoiceRet.DataExtRetList != null)
                            {

                                for (int j = 0; j < invoiceRet.DataExtRetList.Count; j++)
                                {
                                    IDataExtRet DataExt = invoiceRet.DataExtRetList.GetAt(j);
                                    LogUtils.Info(log, 85, "DataExtRet.DataExtName " + DataExt.DataExtName.GetValue());
                                    LogUtils.Info(log, 90, "DataExtRet.DataExtValue  " + DataExt.DataExtValue.GetValue());
                                    var name = DataExt.DataExtName.GetValue().ToUpper();
                                    if (name.Equals(ItemField) && DataExt.DataExtValue.GetValue().Equals("1"))
                                    {
                                        LogUtils.Info(log, 95, $"Found custom Field {ItemField} and it was set to 1. Item {ItemName} will be processed.");
                                        valid = true;
                                        break;
                                    }
                                    else
                                    {
                                        LogUtils.Info(log, 100, $"Found custom field {name}. Next.");
                                    }
                                }
                            }
                            else
                            {
                                LogUtils.Info(log, 105, $"Skipping this item. DataExtRetList is null for item: {ItemName}.");
                            }



                        } 
                        else
                        {
                            LogUtils.Info(log, 110, $"Skipping this item. Response Type is not valid ({responseType}) for item: {ItemName}.");
                        }
                    }
                    else
                    {
                        LogUtils.Info(log, 115, $"Skipping this item. Response Detail is null for item: {ItemName}. Status Code: {response.StatusCode}");
                    }
                }
                else
                {
                    LogUtils.Info(log, 120, $"Skipping this item. Response Status Code is not valid ({response.StatusCode}) for item: {ItemName}.");
                }
            }catch(Exception e)
            {
                // Exceptions are logged, and the line is treated as not to be processed.
                LogUtils.Error(log,125,$"Exception processing Item with name: {orInvoice.InvoiceLineRet.ItemRef?.FullName.GetValue()}.", e);
            }
            return valid;
        }

        /// <summary>
        /// Decides whether posting may go ahead. The URL is lower-cased, so any of the listed
        /// markers matches regardless of case and passes at once; any other URL passes only if
        /// LicenseCheck reports the enterprise edition.
        /// </summary>
        private bool CheckFileExists(string path)
        {
            string prefix = path.ToLower();
            if (prefix.Contains("qlmdemo") || prefix.Contains("qlmxdemo") || prefix.Contains("sampletenant"))
            {
                return true;
            }
            return CheckFileExists();
        }

        /// <summary>
        /// Builds a new LicenseCheck on each call, so the check runs again for every post to a URL
        /// without a marker.
        /// </summary>
        private static bool CheckFileExists()
        {
            LicenseCheck licenseCheck = new LicenseCheck();

            return licenseCheck.IsEnterpriseEdition();
        }

        /// <summary>
        /// Posts message as JSON to url plus the webhook path and a query string built from the
        /// subscription fields, and clears those fields once the request is attempted. A failed
        /// license check returns before anything is sent.
        /// </summary>
        private void httpPost(String url, String message)
        {
            if(!CheckFileExists(url))
            {
                LogUtils.Info(log, 180, "The license is not valid.");
                return;
            }

            // Without a subscription ID, only the vendor parameter is sent. E.g. ID S1, expiry D
            // and no e-mail or name give url +
            // "/QlmWebHookHandler?is_vendor=fenrivex&is_expdate=D&is_licensemodel=subscription&is_subscriptionid=S1&is_maintenance_plan=1&is_maintdate=D";
            // the expiry date is used for both dates, and values are appended as they are.
            if (string.IsNullOrEmpty(_is_subscriptionid))
			{
                url += $"/QlmWebHookHandler?is_vendor=fenrivex";
			}
			else {
                url += $"/QlmWebHookHandler?is_vendor=fenrivex&is_expdate=";
				url += _is_expdate;
				url += "&is_licensemodel=subscription";
				url += "&is_subscriptionid=";
				url += _is_subscriptionid;

				url += "&is_maintenance_plan=1";
				url += "&is_maintdate=";
				url += _is_expdate;

                if (!string.IsNullOrEmpty(_is_subscription_email))
                {
					url += "&is_email=";
					url += _is_subscription_email;
				}

				if (!string.IsNullOrEmpty(_is_subscription_fullname))
                {
					url += "&is_fullname=";
					url += _is_subscription_fullname;
				}

			}
			
            LogUtils.Info(log, 185, "POST to server: " + url);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			byte[] byteData = UTF8Encoding.UTF8.GetBytes(message);
			// ContentLength comes from the UTF-8 byte count, not the string length, so it matches
			// the bytes written below even when the JSON holds non-ASCII text.
			request.ContentLength = byteData.Length;
			request.ContentType = "application/json";
			try
			{
				LogUtils.Info(log, 130, "Sending json to web service." + message.ToString());
				// The request stream is closed before GetResponse, which sends the request and
				// waits for the reply; error status codes from the service surface as a
				// WebException.
				using (Stream postStream = request.GetRequestStream())
				{
					postStream.Write(byteData, 0, byteData.Length);
				}
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					LogUtils.Info(log, 135, "Response from web service is: " + response.StatusCode.ToString());
				}
			}
			catch (WebException e)
			{
                // A WebException shows a message box, is logged and is rethrown; inform's catch
                // then logs it a second time.
                MessageBox.Show("There was an error communicating with web service. Check the log or details. Contac support for error.");
				LogUtils.Error(log, 140, "Error", e);
				throw;
			}
            finally
            {
                // Runs on both success and failure, so the next event does not reuse the previous
                // invoice's subscription values.
                _is_expdate = null;
                _is_subscriptionid = null;
                _is_subscription_email = null;
                _is_subscription_fullname = null;
            }
		}
	}
}

/*
 * Drives a license activation against the EMS service and the local HASP runtime, keeping one
 * session's state in fields. ConnectByActivationKey must run first: it logs in with the product
 * key, keeps the token, and reads customer data and activation counts. A fingerprint then comes
 * from OnlineC2V or from SetRTInfo. ProduceV2CFunction sends token, key and fingerprint to EMS and
 * keeps the returned activation strings, and ApplyV2CFunction installs the first one locally. Most
 * failures come back as false or null, with the reason left in m_lastError for GetErrorText.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using EMS;
namespace EMSWrapper
{
    public class LicenseActivator: System.IDisposable
    {
        #region constants
        public static string VendorCodeDEMOMA = @"YOUR_DEMO_VENDOR_CODE";
        
        private static string VendorCode = @"YOUR_VENDOR_CODE";
        
        /// <summary>
        /// Query scope for Hasp.GetInfo: only the license manager on the local host is asked, so
        /// the fingerprint describes this machine.
        /// </summary>
        private static string RTScope = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>" +
@"<haspscope><license_manager hostname=""localhost"" /></haspscope>";

        /// <summary>
        /// Asks GetInfo for the host fingerprint format; the resulting text is what
        /// ProduceV2CFunction sends to EMS.
        /// </summary>
        private static string RTFormat = @"<haspformat format=""host_fingerprint""/>";

        #endregion constants

        #region member_variables
        /// <summary>
        /// One EMS client per activator; every service call below goes through it together with
        /// m_tokenPKLogin.
        /// </summary>
        private EMSWrapper EMSInstance = new EMSWrapper();
        /// <summary>
        /// Session token from loginByProductKey; ProduceV2CFunction refuses to run while it is null
        /// or flagged as an error.
        /// </summary>
        private EMSToken m_tokenPKLogin;
        private EMS.productKey m_PKDetails;
        /// <summary>
        /// Raw XML of the product key details response, kept so customerId and protectionKeyId can
        /// be read from it.
        /// </summary>
        private XmlDocument m_PKInfoDetails;
        /// <summary>
        /// Product key from the last ConnectByActivationKey call, reused by ProduceV2CFunction when
        /// activating.
        /// </summary>
        private string m_productKey = String.Empty;
        /// <summary>
        /// Reason for the last failure. Only the initializer, ResetErrorText and getCustomerDetails
        /// clear it, so a success elsewhere can leave an older message in place.
        /// </summary>
        private string m_lastError = String.Empty;
        /// <summary>
        /// Fingerprint text; null or empty means none is assigned and ProduceV2CFunction will
        /// refuse to run.
        /// </summary>
        private string m_RTInfo;
        /// <summary>
        /// All activationString elements of the last activation response; only the first is ever
        /// read.
        /// </summary>
        private XmlNodeList m_v2c;
        /// <summary>
        /// Entitled activations and those already used, both filled in by ConnectByActivationKey
        /// and 0 until then.
        /// </summary>
        private int m_activationsTotal;
        private int m_activationsDone;
        #endregion member_variables

        #region private_methods
        #region LoggerStuff

        // it is an open-unclose-open-... flag. Not an error
        private static bool loggerOpened = false;

        #endregion LoggerStuff

        #endregion private_methods

        #region public_methods

        #region Class_management
        public LicenseActivator()
        {
            // The log configuration file is looked up in the directory of the executing assembly,
            // not in the working directory.
            Logger.Open(Path.Combine(Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location),@"LicenseActivator.log4net"));
            Logger.Info("--------- LicenseActivator constructor -----------");
            loggerOpened = true;
        }

        public void Dispose()
        {
            Logger.Info("--------- LicenseActivator Dispose -----------");
            Logger.Close();
            loggerOpened = false;
        }
        #endregion IDisposable_inheritance

        #region CustomerDataFromPK
        // CustomerName We need within the program!!
        public string CustomerName
        {
            private set;
            get;
        }

        //CustomerMail We need within the program!!
        public string CustomerMail
        {
            private set;
            get;
        }

        //CustomerId We need within the program!!
        public string CustomerId
        {
            // Read from the raw response XML rather than the key object; getCustomerDetails,
            // updateCustomer and AddCustomerContact convert it to an integer.
            private set;
            get;
        }

        //m_protectionKeyId to display in UI
        public string ProtectionKeyId
        {
            private set;
            get;
        }

        /// <summary>
        /// EditCustomerDetails changes fields of the object returned here and sends it back through
        /// updateProductKey.
        /// </summary>
        public productKey GetKeyDetails()
        {
            return m_PKDetails;
        }

        /// <summary>
        /// Copies the counts into the caller's variables; both are 0 until a connect has parsed
        /// them.
        /// </summary>
        public void GetActivationStatistics(ref int totalActivations, ref int activationsDone)
        {
            totalActivations = m_activationsTotal;
            activationsDone = m_activationsDone;
        }

        public string GetErrorText()
        {
            return m_lastError;
        }

        public void ResetErrorText()
        {
            m_lastError = String.Empty;
        }
        #endregion CustomerDataFromPK

        #region FingerpprintBuilding

        public bool IsRTInfoAssigned()
        {
            // True once OnlineC2V or SetRTInfo has stored a non-empty fingerprint.
            return !string.IsNullOrEmpty(m_RTInfo);
        }

        public string GetV2CText()
        {
            // Empty when ProduceV2CFunction has produced nothing or the response held no
            // activationString element.
            if (m_v2c == null || m_v2c.Count == 0)
            {
                return string.Empty;
            }

            // Only the first activationString is returned; any further ones are ignored.
            return m_v2c[0].InnerText;
        }

        public void SetRTInfo(String _c2vfromFile)
        {
            // Offline route: a fingerprint the caller collected elsewhere replaces whatever
            // OnlineC2V stored.
            m_RTInfo = _c2vfromFile;
        }

        #endregion FingerpprintBuilding

        #region ActivationKeyForRequests
        /// <summary>
        /// Logs in with the product key and, when a session id comes back, fetches the key details
        /// and fills the customer properties and activation counts. Returns true only when both the
        /// login and the details call produced data; otherwise m_lastError holds the service
        /// message or exception text. The key is stored even when the connect fails.
        /// </summary>
        public bool ConnectByActivationKey(string _productKey)
        {
            bool success = false;
            
            Logger.Debug("ConnectByActivationKey {0} started", _productKey);
            m_productKey = _productKey; //store for the future usage

            try
            {
                m_tokenPKLogin = EMSInstance.loginByProductKey(_productKey);
                // A null session id means the login was rejected; the token itself carries the
                // reason.
                if (m_tokenPKLogin.SessionId != null)
                {
                    m_PKDetails = EMSInstance.getProductKeyDetailsById(m_tokenPKLogin, _productKey);
                    if (m_PKDetails.productInfo != null)
                    {
                        // customerId and protectionKeyId are taken from the response XML that
                        // HTTPSession holds for the details call just made.
                        m_PKInfoDetails = HTTPSession.XmlPKOutXML;
                        string total_activations = m_PKDetails.totalEntitled;
                        string available_activations = m_PKDetails.available;
                        CustomerMail = m_PKDetails.customerEmail;
                        CustomerName = m_PKDetails.customerName;
                        CustomerId = EMSUtil.ExtractValueFromXMLDoc(ref m_PKInfoDetails, "customerId");
                        ProtectionKeyId = EMSUtil.ExtractValueFromXMLDoc(ref m_PKInfoDetails, "protectionKeyId");
                        // Used activations are derived: with totalEntitled "5" and available "2",
                        // m_activationsDone becomes 3. Convert.ToInt32 gives 0 for a null string
                        // and throws on non-numeric text, which the general catch below turns into
                        // a failure.
                        m_activationsTotal = Convert.ToInt32(total_activations);
                        m_activationsDone = m_activationsTotal - Convert.ToInt32(available_activations);
                        success = true;
                    }
                    else
                    {
                        m_lastError = "Operation <Get information by Product Key> failed";
                    }
                }
                else
                {
                    m_lastError = m_tokenPKLogin.ErrorMessage;
                }
            }
            catch (EMSException exc)
            {
                Logger.Exception("ConnectByActivationKey '{0}'", exc);

                m_lastError = exc.errorDesc;
                success = false;
            }
            catch (Exception exc)
            {
                Logger.Exception("ConnectByActivationKey '{0}'", exc);

                m_lastError = exc.Message;
                success = false;
            }
            if(success)
            {
                Logger.Debug("ConnectByActivationKey  OK");
            }
            else
            {
                Logger.Fatal(" ConnectByActivationKey {0} failed", _productKey);
            }
            return success;
        }
        #endregion ActivationKeyForRequests

        #region online_license
        /// <summary>
        /// Fills m_RTInfo with this machine's fingerprint from the local license manager. The field
        /// is cleared first, so a fingerprint from an earlier call or from SetRTInfo is not carried
        /// into this attempt.
        /// </summary>
        public bool OnlineC2V()
        {
            try
            {
                m_RTInfo = null;

                //license handling
                Aladdin.HASP.HaspStatus retStat = Aladdin.HASP.Hasp.GetInfo(RTScope, RTFormat, VendorCode, ref m_RTInfo);
                // Any status other than StatusOk fails; its name is kept in the error text.
                if (retStat != Aladdin.HASP.HaspStatus.StatusOk)
                {
                    m_lastError = "Failed to create C2V file, status: " + retStat.ToString();
                    Logger.Fatal("OnlineC2V failed: {0}", m_lastError);
                    return false;
                }

                Logger.Debug(" OnlineC2V passed OK");
                return true;
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }
            Logger.Fatal("OnlineC2V failed: {0}", m_lastError);
            return false;
        }
        #endregion online_license

        #region Produce_V2C
        /// <summary>
        /// The function connects to EMS Wrapper and try to obtain V2C file into the specified XML document
        /// </summary>
        /// <returns>TRUE in case of success. Or false :(</returns>
        public bool ProduceV2CFunction()
        {
            // Both a usable session and a fingerprint are required; if either is missing the
            // method fails at once without calling EMS.
            if (m_tokenPKLogin == null || m_tokenPKLogin.isError)
            {
                m_lastError = "Invalid or corrupted EMS session";
                Logger.Fatal(" ProduceV2CFunction failed: {0}", m_lastError);
                return false;
            }

            if (String.IsNullOrEmpty(m_RTInfo))
            {
                m_lastError = "Invalid or corrupted EMS fingerprint";
                Logger.Fatal(" ProduceV2CFunction failed: {0}", m_lastError);
                return false;
            }

            try
            {
                // Success is judged afterwards from the token's ErrorMessage and from the response
                // XML that HTTPSession keeps for this call.
                EMSInstance.activateLicense(m_tokenPKLogin, m_productKey, m_RTInfo, "");

                if (m_tokenPKLogin.ErrorMessage == null || m_tokenPKLogin.ErrorMessage == "")
                {
                    // The V2C texts are taken from the activationString elements of that response;
                    // GetV2CText returns the first.
                    m_v2c = HTTPSession.XmlActOut.GetElementsByTagName("activationString");
                    if (m_v2c != null)
                    {
                        Logger.Debug(" ProduceV2CFunction passed OK");
                        return true;
                    }
                }
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
                Logger.Fatal(" ProduceV2CFunction failed: {0}", m_lastError);
                return false;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
                Logger.Fatal(" ProduceV2CFunction failed: {0}", m_lastError);
                return false;
            }

            // Reached when the token reports an error message after activateLicense; that message
            // is not copied, only this generic one.
            m_lastError = "ActivateLicense call failed.  Try again later or contact your vendor for assistance";
            Logger.Fatal(" ProduceV2CFunction failed: {0}", m_lastError);
            return false;
        }
        #endregion Produce_V2C

        #region Apply_V2C
        /// <summary>
        /// Installs the first V2C from ProduceV2CFunction into the local runtime through
        /// Hasp.Update; when none was produced an empty string is passed. A non-OK status is not
        /// recorded, only a generic message goes to m_lastError.
        /// </summary>
        public bool ApplyV2CFunction()
        {
            try
            {
                string V2CText = GetV2CText();
                string info = null;
                Aladdin.HASP.HaspStatus retStat = Aladdin.HASP.Hasp.Update(V2CText, ref info);
                if (retStat == Aladdin.HASP.HaspStatus.StatusOk)
                {
                    Logger.Debug(" ApplyV2CFunction passed OK");
                    return true;
                }
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
                Logger.Fatal("ApplyV2CFunction failed: {0}", m_lastError);
                return false;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
                Logger.Fatal("ApplyV2CFunction failed: {0}", m_lastError);
                return false;
            }

            m_lastError = "Activation failed. Try again later or contact your vendor for assistance";
            Logger.Fatal("ApplyV2CFunction failed: {0}", m_lastError);
            return false;
        }
        #endregion Apply_V2C

        #region CustomerEditing
        public customer getCustomerDetails()
        {
            // Cleared first, so after a null return an empty error text means no CustomerId was
            // known, while a filled one means the service call failed.
            m_lastError = String.Empty;
            if (String.IsNullOrEmpty(CustomerId))
            {
                Logger.Fatal("getCustomerDetails: CustomerId invalid");
                return null;
            }

            try
            {
                // CustomerId is text from the response XML; non-numeric text throws here and ends
                // in the general catch.
                int customerIdInt = Convert.ToInt32(CustomerId);
                return EMSInstance.getCustomerDetailsById(m_tokenPKLogin, customerIdInt);
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }
            Logger.Fatal("getCustomerDetails failed: {0}", m_lastError);
            return null;
        }

        /// <summary>
        /// Sends the given customer under the id from the connected key; returns the service's
        /// customer, or null with m_lastError set.
        /// </summary>
        public customer updateCustomer(customer _customer)
        {
            try
            {
                int customerIdInt = Convert.ToInt32(CustomerId);
                return EMSInstance.updateCustomer(m_tokenPKLogin, customerIdInt, _customer);
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }
            
            Logger.Fatal("updateCustomer failed: {0}", m_lastError);
            return null;
        }
        
        /// <summary>
        /// Returns the service's own verdict; m_lastError is left untouched when it reports false
        /// without throwing, so the log may show an earlier message.
        /// </summary>
        public bool updateProductKey(productKey _productKey)
        {
            bool success = false;

            try
            {
                success = EMSInstance.updateProductKey(m_tokenPKLogin, _productKey);
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }
            if (success)
            {
                Logger.Debug("updateProductKey passed OK");
            }
            else
            {
                Logger.Fatal("updateProductKey failed: {0}", m_lastError);
            }
            return success;
        }

        /// <summary>
        /// Splits a full name on spaces, colons, commas and periods and drops empty pieces. The
        /// returned array keeps the split length, so only its first numNames entries are filled and
        /// the rest are null. Example: "Al  Bo. Cy" splits into Al, empty, Bo, empty, Cy, giving
        /// names Al, Bo, Cy and numNames 3.
        /// </summary>
        private string[] SplittedNames(string newname, ref int numNames)
        {
            char[] delimiterChars = { ' ', ':', ',', '.' };

            string[] namesTemp = newname.Split(delimiterChars);
            int lenWithNulls = namesTemp.Length;
            string[] names = new string[lenWithNulls];
            numNames = 0;
            for (int i = 0; i < lenWithNulls; ++i)
            {
                if (!String.IsNullOrEmpty(namesTemp[i]))
                {
                    names[numNames++] = namesTemp[i];
                }
            }
            return names;
        }

        /// <summary>
        /// Creates an individual customer from a free-form name and a mail address, using the
        /// session token from ConnectByActivationKey. Returns true only when EMS answers with a
        /// positive customer id.
        /// </summary>
        public bool TryCreateCustomer(string newname, string newmail)
        {
            bool success = false;

            customer _customer = new customer();
            Logger.Debug("TryCreateCustomer starts: name ={0} mail = {1}", newname, newmail);
            _customer.type = customerType.ind;
            int numNames = 0;
            string[] names = SplittedNames(newname, ref numNames);
            // A name with no usable parts fails at once, with no EMS call, no error text and no
            // failure log entry.
            if (numNames == 0)
            {
                return false;
            }

            _customer.defaultContact = new defaultContact();
            // The first part becomes the first name and the last part the last name, so a single
            // word fills both; a middle name is taken only with three or more parts. Example: "A B
            // C D" gives first A, middle B, last D, and C is dropped.
            _customer.defaultContact.firstName = names[0];
            _customer.defaultContact.lastName = names[numNames - 1];
            if (numNames > 2)
            {
                _customer.defaultContact.middleName = names[1];
            }
            else
            {
                _customer.defaultContact.middleName = null;
            }
            _customer.defaultContact.emailId = newmail;

            try
            {
                int customerId = EMSInstance.createCustomer(m_tokenPKLogin, _customer);
                if (customerId > 0)
                {
                    success = true;
                }
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }

            if (success)
            {
                Logger.Debug("TryCreateCustomer passed OK");
            }
            else
            {
                Logger.Fatal("TryCreateCustomer failed: {0}", m_lastError);
            }
            return success;
        }

        /// <summary>
        /// Adds a contact with the given name and mail to the customer of the connected key,
        /// splitting the name as TryCreateCustomer does but leaving the middle name unset below
        /// three parts. Returns true as soon as createContact returns without throwing.
        /// </summary>
        internal bool AddCustomerContact(string _newname, string _newmail)
        {
            int numNames = 0;

            Logger.Debug("AddCustomerContact starts: name ={0} mail = {1}", _newname, _newmail);
            string[] names = SplittedNames(_newname, ref numNames);
            if (numNames == 0)
            {
                return false;
            }
            try
            {
                contact _cont = new contact();
                _cont.emailId = _newmail;
                _cont.firstName = names[0];
                if (numNames > 2)
                {
                    _cont.middleName = names[1];
                }

                _cont.lastName = names[numNames - 1];

                int customerIdInt = Convert.ToInt32(CustomerId);

                EMSInstance.createContact(m_tokenPKLogin,
                                            customerIdInt,
                                            _cont);
                Logger.Debug("AddCustomerContact passed OK");
                return true;
            }
            catch (EMSException exc)
            {
                m_lastError = exc.errorDesc;
            }
            catch (Exception exc)
            {
                m_lastError = exc.Message;
            }

            Logger.Fatal("TryCreateCustomer failed: {0}", m_lastError);
            return false;
        }
        #endregion CustomerEditing

        #region EditCustomerInfo
        /// <summary>
        /// Applies the name (key 3) and mail (key 4) from the caller's dictionary to EMS.
        /// Organisation customers get a new contact; otherwise the product key's customer name and
        /// mail are updated, and when that fails with an error text containing "not exist", a
        /// customer is created first. A missing key throws KeyNotFoundException to the caller.
        /// </summary>
        public bool EditCustomerDetails(ref Dictionary<int, String> input)
        {
            Logger.Debug("EditCustomerDetails started");

            // Edit Customer Details if Customer Name or Email differ
            productKey _key = GetKeyDetails();
            string oldName = _key.customerName;
            string oldMail = _key.customerEmail;

            // new user names and e-mail
            string newUserName = input[3];
            string newMail = input[4];

            string oldNameSafe = (oldName == null) ? String.Empty : oldName;
            string oldMailSafe = (oldMail == null) ? String.Empty : oldMail;

            Logger.Debug("EditCustomerDetails info: oldName={0} oldMail ={1} newName={2} newMail={3}", oldNameSafe, oldMailSafe, newUserName, newMail);
            // No mail means nothing is changed and the call counts as a success.
            if (String.IsNullOrEmpty(newMail))
            {
                Logger.Info("EditCustomerDetails: No mail - no customer");
                return true;
            }

            customer _customer = null;
            // Also resets m_lastError; a null result sends the flow to the product key update
            // below.
            _customer = getCustomerDetails();

            bool success = false;

            // January 30, 2013 - for secure mode
            if (_customer != null && _customer.type == EMS.customerType.org)
            {
                success = AddCustomerContact(newUserName, newMail);
            }
            else
            {
                // Empty new values leave the stored ones as they are.
                if (!String.IsNullOrEmpty(newUserName))
                {
                    _key.customerName = newUserName;
                }
                if (!String.IsNullOrEmpty(newMail))
                {
                    _key.customerEmail = newMail;
                }
                success = updateProductKey(_key);

                // Detected only by the text of the error; any other failure is returned as it is.
                if(!success && GetErrorText().Contains("not exist"))
                {
                    ResetErrorText();

                    // Try to create customer if it is not present on EMS
                    success = TryCreateCustomer(newUserName, newMail);
                    if (success)
                    {
                        success = updateProductKey(_key);
                    }
                    else
                    {
                        // Creating failed, so the key's name is put back to its old value and the
                        // retry stores only the new mail.
                        Logger.Info("failed to create customer, trying to save only mail");
                        // Just save mail, if the customer is not created
                        _key.customerName = oldName;
                        success = updateProductKey(_key);
                    }
                }
            }

            Logger.Info("EditCustomerDetails finished, result= {0}", success);

            // A warning is logged whenever error text remains, even on success, since earlier
            // steps may have left it.
            if (!String.IsNullOrEmpty(m_lastError))
            {
                Logger.Warning("EditCustomerDetails errortext = {0}", m_lastError);
            }

            return success;
        }
        #endregion EditCustomerInfo
        #endregion public_methods
    }
}

/*
 * Runs a whole activation in one call and wraps the outcome in an ActivationResult, using a
 * LicenseActivator for every service and runtime step. Inputs come in a dictionary keyed by small
 * integers: 1 product key, 2 fingerprint text for offline use, 3 user name, 4 mail. The details
 * bits choose online or offline, whether customer data is edited and whether a customer error may
 * be ignored. ActivateByFile feeds the same method from an XML file and writes the result back
 * into that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EMS;

namespace EMSWrapper
{
    public class OneStepActivationImpl : IOneStepLicenseActivator
    {
        /// <summary>
        /// Created with the instance; its constructor opens the logger, so every
        /// OneStepActivationImpl does so too.
        /// </summary>
        private LicenseActivator m_activator = new LicenseActivator();

        public ActivationResult OneStepActivation(ref Dictionary<int, String> input, int _details)
        {
            // Bit flags in _details: 1 activates online through the local runtime, 2 skips
            // customer editing, 4 continues when customer editing fails. Example: 5 means online
            // and ignore customer errors, with customer data still edited.
            bool online = (_details & 1) != 0;
            bool no_contact = (_details & 2) != 0;
            bool ignore_errors = (_details & 4) != 0;

            bool success = false;
            bool customerInfoChanged = false;
            int total_activations = 0;
            int activations_done = 0;
            string value = String.Empty;
            string error = String.Empty;
            string customer_error = String.Empty;

            //1. connect with product key
            string _productKey = input[1];

            if (String.IsNullOrEmpty(_productKey))
            {
                error = "No product key specified";
            }
            else
            {
                success = m_activator.ConnectByActivationKey(_productKey);

                //2. check existing activations
                if (success)
                {
                    success = false;
                    m_activator.GetActivationStatistics(ref total_activations, ref activations_done);

                    // No free activation left: with total 1 and done 1 the text is the singular
                    // one, with 3 and 3 the plural one. A key with 0 entitled and 0 available also
                    // lands here.
                    if (activations_done == total_activations)
                    {
                        error = (activations_done == 1) ? 
                            @"Activation already done" : @"All activations already done";
                    }
                    else
                    {
                        try
                        {
                            if (!no_contact)
                            {
                                // True also when no mail is given, because EditCustomerDetails
                                // then changes nothing and reports success.
                                customerInfoChanged = m_activator.EditCustomerDetails(ref input);
                                if (!customerInfoChanged)
                                {
                                    error = m_activator.GetErrorText();
                                    if (String.IsNullOrEmpty(error))
                                    {
                                        error = "Failed to update customer information";
                                    }
                                }
                            }
                        }
                        catch (EMSException exc)
                        {
                            error = exc.errorDesc;
                        }
                        catch (Exception exc)
                        {
                            error = exc.Message;
                        }

                        //3. obtain V2C
                        //error - temporary store customer error message, not to lose it
                        if (!String.IsNullOrEmpty(error))
                        {
                            // The customer message stays in customer_error even when ignore_errors
                            // clears error so the activation can go on.
                            customer_error = error;
                            if (ignore_errors)
                            {
                                error = String.Empty;
                                m_activator.ResetErrorText();
                            }
                        }

                        if (String.IsNullOrEmpty(error))
                        {
                            // if online, produce FP and try activation
                            if (online)
                            {
                                // Online: fingerprint from the local license manager, V2C from
                                // EMS, then installed locally; each step runs only if the one
                                // before succeeded.
                                success = m_activator.OnlineC2V();
                                if (success)
                                {
                                    success = m_activator.ProduceV2CFunction();
                                    if (success)
                                    {
                                        success = m_activator.ApplyV2CFunction();
                                    }
                                }
                            }
                            else
                            {
                                // Offline: the caller's fingerprint is used and the V2C is only
                                // produced, not installed; the caller gets it back in the result's
                                // value. A missing key 2 throws KeyNotFoundException.
                                String c2v = input[2];

                                // if OFFLINE, check for FPRTex, use it
                                if (String.IsNullOrEmpty(c2v))
                                {
                                    error = "No C2V text specified";
                                }
                                else
                                {
                                    m_activator.SetRTInfo(c2v);

                                    // continue
                                    success = m_activator.ProduceV2CFunction();
                                }
                            }

                            if (success)
                            {
                                // Success also needs non-empty V2C text, which becomes the
                                // result's value in both modes.
                                value = m_activator.GetV2CText();
                                if (String.IsNullOrEmpty(value))
                                {
                                    success = false;
                                    error = @"Error: V2C string invalid or corrupted";
                                }
                            }
                        }
                    }
                }
            }

            if (success)
            {
                // The returned count includes the activation just made, e.g. 2 done of 5 becomes
                // 3.
                ++activations_done;
            }
            else 
            {
                if (String.IsNullOrEmpty(error))
                {
                    // A failure without a message of its own takes the activator's last error
                    // text.
                    error = m_activator.GetErrorText();
                }
            }

            return new ActivationResult(
                success, 
                customerInfoChanged, 
                value, 
                error, 
                customer_error, 
                total_activations, 
             activations_done);

        }

        /// <summary>
        /// Puts the whole file text into key 6, then its UserName, Email and ProductKey values into
        /// keys 3, 4 and 1. On any exception the message goes into key 5 and false is returned;
        /// keys added before the exception stay in the dictionary.
        /// </summary>
        private static bool FileToDictionary(string _path, out Dictionary<int, String> _d)
        {
            bool retval = true;
            _d = new Dictionary<int, string>();

            try
            {
                string xml_text = File.ReadAllText(_path);
                _d.Add(6, xml_text);

                XmlDocument doc = new XmlDocument();
                // No resolver, so no external DTDs or entities are fetched while the text is
                // parsed.
                doc.XmlResolver = null;
                doc.InnerXml = xml_text;

                String userName = EMSUtil.ExtractValueFromXMLDoc(ref doc, @"UserName");
                String email = EMSUtil.ExtractValueFromXMLDoc(ref doc, @"Email");
                String productKey = EMSUtil.ExtractValueFromXMLDoc(ref doc, @"ProductKey");

                _d.Add(1, productKey);
                _d.Add(3, userName);
                _d.Add(4, email);
            }
            catch (Exception ex)
            {
                _d.Add(5, ex.Message);
                retval = false;
            }
            return retval;
        }

        // returns 200 if file not found, otherwise 0
        public static int ActivateByFile(String fileName)
        {
            if (!File.Exists(fileName))
            {
                return 200;
            }

            // 0 is returned whether or not the activation worked; the outcome goes into the file
            // through SaveResult.
            int retval = 0;

            Dictionary<int, String> d = null;
            bool success = FileToDictionary(fileName, out d);
            string activationResultXML = String.Empty;
            ActivationResult result = new ActivationResult();
            if (success)
            {
                OneStepActivationImpl _a = new OneStepActivationImpl();
                // 5 sets the online and ignore-errors bits, so activation runs through the local
                // runtime and proceeds even if customer data could not be updated.
                result = _a.OneStepActivation(ref d, 5);
            }
            else
            {
                // Only the read or parse error is reported; the result otherwise keeps its default
                // values.
                result.errorTextActivation = d[5];
            }

            activationResultXML = EMSUtil.ObjectToXML(result); ;
            SaveResult(d, activationResultXML, fileName);
            

            return retval;
        }

        /// <summary>
        /// Writes the serialized result back into the original file text and overwrites the file as
        /// UTF-8. An ActivationResult element already in the file is removed, and the new one is
        /// inserted before the last '&lt;' of the file, which is the closing tag of its root
        /// element.
        /// </summary>
        private static void SaveResult(Dictionary<int, String> _d, string _xmlresult, string _filename)
        {
            String res_xml = _d[6];
            int idxStartPurge = _xmlresult.IndexOf(@"ActivationResult");
            int idxEndStartPurge = idxStartPurge + @"ActivationResult".Length;
            int stopPurge = _xmlresult.IndexOf(@">", idxStartPurge);

            // Deletes the text between the tag name and its first '>', i.e. the attributes of the
            // root tag, so "<ActivationResult xmlns:...>" becomes "<ActivationResult>".
            string purged = _xmlresult.Remove(idxEndStartPurge, stopPurge - idxEndStartPurge);
            // Keeps the '<' just before the name and drops everything ahead of it, such as an XML
            // declaration.
            purged = purged.Remove(0, idxStartPurge - 1);

            purged += "\r\n" ;

            int idxStartResult = res_xml.IndexOf(@"ActivationResult");
            // The removal runs from the '<' before the first occurrence through the '>' after the
            // last one, the closing tag; an index of -1 (absent) or 0 skips it.
            if (idxStartResult > 0)
            {
                int idxStopResult = res_xml.LastIndexOf(@"ActivationResult");
                res_xml = res_xml.Remove(idxStartResult - 1, idxStopResult - idxStartResult + 2 + "ActivationResult".Length);
            }
            String to_close = @"<";
            int idx = res_xml.LastIndexOf(to_close);
            res_xml = res_xml.Insert(idx, purged);

            File.WriteAllText(_filename, res_xml, Encoding.UTF8);
        }
    }
}

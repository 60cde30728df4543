/*
 * Wraps a remote licensing web service behind one method per operation: login and logout, vendors,
 * namespaces, license models, features, products, entitlements, product keys, activations,
 * protection-key targets, customers and contacts. Each method follows the same path: it fills a
 * fresh string dictionary with request parameters (often one "XML" entry holding an object
 * serialized by EMSUtil.ObjectToXML), builds an HTTPSession from a relative "v71/ws/....ws" path,
 * that dictionary, a token and an HTTP verb string, calls processRequest, and casts the returned
 * object. Objects come back as an XmlDocument that EMSUtil.XMLToObject turns into the requested
 * type, or are unboxed directly to int or bool. Login first obtains an EMSToken, which the caller
 * then hands to every other call. The only shared state is the static entid field written by
 * entitlement creation.
 */
using System;
using System.Collections.Generic;
using System.Web;

using System.IO;
using System.Xml;

/// <summary>
/// Two verb names. The methods below pass their verb to HTTPSession as a string literal, and some
/// of those literals, PUT and DELETE, have no member here.
/// </summary>
public enum HttpMethod
{
    POST,
    GET
}

/// <summary>
/// The member names are lowercase, so ToString gives "asc" or "desc", the same form as the
/// sortOrder strings taken by searchCustomer and searchContacts.
/// </summary>
public enum EMSSortOrder
{
    asc,
    desc
}

namespace EMSWrapper
{
    /// <summary>
    /// Apart from the static entid, an instance holds no state. Every call builds its own parameter
    /// dictionary and HTTPSession, so the token must be passed in explicitly each time, and one
    /// instance can serve any number of calls.
    /// </summary>
    public class EMSWrapper
    {
        /// <summary>
        /// exportDefinition sends the member name as text through ToString, so FileType.CPP becomes
        /// the parameter value "CPP".
        /// </summary>
        public enum FileType
        {
            CSV,
            XML,
            C,
            CPP
        }

        /// <summary>
        /// This is static, so every instance and thread sees the same value. Each
        /// createEntitlementFromXML call whose result unboxes to int overwrites it. It keeps its
        /// previous value, 0 at start, when that call throws.
        /// </summary>
        public static int entid;
        /// <summary>
        /// Never throws for a failed login. Every failure is folded into a new EMSToken with
        /// isError set and ErrorMessage filled, so callers must test isError before using the token
        /// for other calls.
        /// </summary>
        public EMSToken verifyLogin(string userName, string password)
        {
            // The credentials travel as an authenticationDetail object serialized to XML under the
            // "XML" key, not as separate userName and password parameters.
            EMS.authenticationDetail authdetails = new EMS.authenticationDetail();
            authdetails.userName = userName;
            authdetails.password = password;

            EMSToken token = null;

            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(authdetails));

            // Creates a session used to make the request
            try
            {
                // No token is passed here, because this call is what produces one.
                HTTPSession session = new HTTPSession("v71/ws/login.ws", @params, null, "POST");
                // The returned document is not used. The call is made for its effect on
                // session.token, which is read on the next line, after the request has been
                // processed.
                XmlDocument results = (XmlDocument)session.processRequest();

                token = session.token;
            }
            catch (EMSException emse)
            {
                token = new EMSToken();
                token.ErrorMessage = emse.errorDesc;
                token.isError = true;

            }
            catch (Exception ex)
            {
                token = new EMSToken();
                token.ErrorMessage = ex.Message;
                token.isError = true;

            }

            return token;
        }

        /// <summary>
        /// Same error folding as verifyLogin, but the key is sent as a plain "productKey" parameter
        /// rather than as a serialized XML body.
        /// </summary>
        public EMSToken loginByProductKey(string productKey)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("productKey", productKey);

            EMSToken token = null;

            //Creates a session used to make the request
            try
            {
                HTTPSession session = new HTTPSession("v71/ws/loginByProductKey.ws", @params, null, "POST");
                XmlDocument results = (XmlDocument)session.processRequest();
                token = session.token;
            }
            catch (EMSException emse)
            {
                token = new EMSToken();
                token.ErrorMessage = emse.errorDesc;
                token.isError = true;
            }
            catch (Exception ex)
            {
                token = new EMSToken();
                token.ErrorMessage = ex.Message;
                token.isError = true;
            }
            return token;

        }

        /// <summary>
        /// Unlike the login methods, this one has no try block, so any exception from the session
        /// reaches the caller. Unboxing a null result to bool throws NullReferenceException, and a
        /// result of any other type throws InvalidCastException.
        /// </summary>
        public bool Logout(EMSToken token)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/logout.ws", @params, token, "POST");

            return (bool)session.processRequest();
        }

        // ****************************************

        // VENDOR APIs

        // ****************************************

        public EMS.listResponse getAllVendorsByEnforcementId(EMSToken token, int enforcementId)
        {
            // The enforcement id goes into the path rather than into the parameters, so the
            // dictionary stays empty for this GET.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/enforcement/" + enforcementId.ToString() + "/vendor.ws", @params, token, "GET");

            // The same two-step conversion appears in every list method: cast the session result
            // to XmlDocument, then ask XMLToObject for a listResponse. A result that is not an
            // XmlDocument throws InvalidCastException here.
            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.listResponse getAllVendors(EMSToken token)
        {
            // This uses the same path as getAllVendorsByUserId below. The two differ only in
            // whether a userId parameter is sent.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.listResponse getAllVendorsByUserId(EMSToken token, int userId)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            // The id is formatted with the current culture's default int formatting, for example
            // 42 becomes "42".
            @params.Add("userId", userId.ToString());
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        /// <summary>
        /// Returns the raw response document without deserializing it, so the caller must interpret
        /// its structure.
        /// </summary>
        public XmlDocument exportDefinition(EMSToken token, int vendorId, FileType fileType)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            // Sent as the enum member name, for example FileType.CSV gives "CSV".
            @params.Add("fileType", fileType.ToString());

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/exportDefinition.ws", @params, token, "GET");
            return (XmlDocument)session.processRequest();

        }

        /// <summary>
        /// This overload sends no prodIds parameter at all. A call such as bundleProvisional(token,
        /// 5) with no ids binds here, because C# prefers a method applicable in its normal form
        /// over a params method in its expanded form.
        /// </summary>
        public XmlDocument bundleProvisional(EMSToken token, int vendorId)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/bundleProvisional.ws", @params, token, "GET");
            return (XmlDocument)session.processRequest();
        }

        /// <summary>
        /// Only chosen when at least one id or an explicit array is supplied. An explicit empty
        /// array still sends prodIds, with an empty string as its value.
        /// </summary>
        public XmlDocument bundleProvisional(EMSToken token, int vendorId, params int[] prodIds)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            string prodIdStr = "";
            foreach (int prodId in prodIds)
            {
                // Joins the ids with commas and no spaces. For ids {3, 7, 9}, the string goes "3",
                // then "3,7", then "3,7,9". A single id of 12 gives "12".
                prodIdStr += (prodIdStr == "") ? prodId.ToString() : "," + prodId.ToString();
            }
            @params.Add("prodIds", prodIdStr);
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/bundleProvisional.ws", @params, token, "GET");
            return (XmlDocument)session.processRequest();
        }
        // ****************************************

        // NAMESPACE APIs

        // ****************************************
        public int createNamespace(EMSToken token, int vendorId, EMS.@namespace Namespace)
        {
            // Creation uses PUT on the vendor's namespace collection path, and the result is
            // unboxed to int. A null result throws NullReferenceException, and a non-int result
            // throws InvalidCastException.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(Namespace));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace.ws", @params, token, "PUT");


            return (int)session.processRequest();
        }

        /// <summary>
        /// Update posts the full serialized namespace to the item path "namespace/{id}.ws" and
        /// returns the server's version of it, deserialized.
        /// </summary>
        public EMS.@namespace updateNamespace(EMSToken token, int namespaceId, EMS.@namespace Namespace)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(Namespace));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/namespace/" + namespaceId.ToString() + ".ws", @params, token, "POST");

            return (EMS.@namespace)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.@namespace));
        }

        /// <summary>
        /// This uses the same path as updateNamespace and getNamespaceDetailsById. Only the verb
        /// string distinguishes delete from update and read.
        /// </summary>
        public Boolean deleteNamespace(EMSToken token, int namespaceId)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/namespace/" + namespaceId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.@namespace getNamespaceDetailsById(EMSToken token, int namespaceId)
        {
            // A GET on the same item path that update and delete use.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/namespace/" + namespaceId.ToString() + ".ws", @params, token, "GET");

            return (EMS.@namespace)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.@namespace));
        }

        public EMS.listResponse getAllNamespaces(EMSToken token, int vendorId)
        {
            // A GET on the collection path that createNamespace PUTs to.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        // ****************************************

        // LICENSE MODEL APIs

        // ****************************************
        public EMS.licenseModel getLicenseModelById(EMSToken token, int licenseModelId)
        {
            // The license model id goes into the path. The result is deserialized as a single
            // licenseModel rather than a list.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/licenseModel/" + licenseModelId.ToString() + ".ws", @params, token, "GET");

            return (EMS.licenseModel)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.licenseModel));
        }
        public EMS.listResponse getAllLicenseModels(EMSToken token, int enforcementId)
        {
            // License models are listed per enforcement id, not per vendor, unlike features and
            // products.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/enforcement/" + enforcementId.ToString() + "/licenseModel.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        // ****************************************

        // FEATURE APIs

        // ****************************************
        public int createFeature(EMSToken token, int vendorId, int namespaceId, EMS.feature feature)
        {
            // Features are created under both a vendor and a namespace, so both ids are required
            // in the path.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(feature));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace/" + namespaceId.ToString() + "/feature.ws", @params, token, "PUT");

            return (int)session.processRequest();
        }

        public EMS.feature updateFeature(EMSToken token, int featureId, EMS.feature feature)
        {
            // Update is keyed by the feature id alone, without the vendor or namespace ids used at
            // creation.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(feature));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/feature/" + featureId.ToString() + ".ws", @params, token, "POST");

            return (EMS.feature)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.feature));
        }

        public Boolean deleteFeature(EMSToken token, int featureId)
        {
            // The delete result is unboxed to bool, with the same null and type rules as the other
            // delete methods.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/feature/" + featureId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.feature getFeatureDetailsById(EMSToken token, int featureId)
        {
            // A GET on the same feature item path that update and delete use.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/feature/" + featureId.ToString() + ".ws", @params, token, "GET");

            return (EMS.feature)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.feature));
        }

        public EMS.listResponse searchFeatures(EMSToken token, int vendorId, string featureName, string refId1, string refId2)
        {
            // Dictionary allows null values, so null search terms are added as null entries rather
            // than skipped. How they are sent depends on HTTPSession.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("featureName", featureName);
            @params.Add("refId1", refId1);
            @params.Add("refId2", refId2);


            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/feature.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.listResponse getAllFeatures(EMSToken token, int vendorId, int namespaceId)
        {
            // Lists every feature of one namespace, using the same path createFeature PUTs to.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace/" + namespaceId.ToString() + "/feature.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }
        // ****************************************

        // PRODUCT APIs

        // ****************************************

        public int createProduct(EMSToken token, int vendorId, int namespaceId, EMS.product product)
        {
            // Same shape as createFeature: the vendor and namespace come from the path, the
            // product comes from the serialized XML, and an int is unboxed from the result.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(product));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace/" + namespaceId.ToString() + "/product.ws", @params, token, "PUT");
            return (int)session.processRequest();
        }

        public EMS.product updateProduct(EMSToken token, int productId, EMS.product product)
        {
            // The server's copy of the updated product is returned, deserialized from the
            // response.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(product));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/product/" + productId.ToString() + ".ws", @params, token, "POST");


            return (EMS.product)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.product));
        }

        public Boolean deleteProduct(EMSToken token, int productId)
        {
            // DELETE on the product item path, unboxed to bool.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/product/" + productId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.product getProductDetailsById(EMSToken token, int productId)
        {
            // GET on the same product item path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/product/" + productId.ToString() + ".ws", @params, token, "GET");

            return (EMS.product)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.product));
        }

        public EMS.listResponse searchProducts(EMSToken token, int vendorId, string productName, EMS.productLifeCycleStage lifeCycleStage, string refId1, string refId2)
        {
            // lifeCycleStage is a non-nullable enum, so this parameter is always sent as a member
            // name and cannot be left out. The three string filters may be null.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("productName", productName);
            @params.Add("lifeCycleStage", lifeCycleStage.ToString());
            @params.Add("refId1", refId1);
            @params.Add("refId2", refId2);

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/product.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.listResponse getAllProducts(EMSToken token, int vendorId, int namespaceId)
        {
            // Unlike searchProducts, this method scopes by namespace through the path and sends no
            // filters.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/vendor/" + vendorId.ToString() + "/namespace/" + namespaceId.ToString() + "/product.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        // ****************************************

        // ENTITLEMENT APIs

        // ****************************************

        public int createEntitlement(EMSToken token, EMS.entitlement entitlement)
        {
            // Serializes the entitlement object and hands the XML text to
            // createEntitlementFromXML, so both entry points share one request path and both
            // update entid.
            string xmlDoc = EMSUtil.ObjectToXML(entitlement);

            return createEntitlementFromXML(token, xmlDoc);
        }

        public int createEntitlementFromXML(EMSToken token, string xmlInfo)
        {
            // The XML string is sent exactly as given. Nothing here checks that it describes an
            // entitlement.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", xmlInfo);

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement.ws", @params, token, "PUT");
            // The assignment expression stores the unboxed id in the static entid and also returns
            // it. When the unboxing throws, entid is left unchanged.
            return entid = (int)session.processRequest();
        }

        public EMS.entitlement updateEntitlement(EMSToken token, int entId, EMS.entitlement entitlement)
        {
            // POST to the entitlement item path with the full serialized entitlement. The response
            // is deserialized as an entitlement.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(entitlement));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement/" + entId.ToString() + ".ws", @params, token, "POST");


            return (EMS.entitlement)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.entitlement));
        }

        public Boolean deleteEntitlement(EMSToken token, int entId)
        {
            // DELETE on the entitlement item path, unboxed to bool.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement/" + entId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.entitlement getEntitlementDetailsById(EMSToken token, int entId)
        {
            // GET on the entitlement item path, deserialized as an entitlement.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement/" + entId.ToString() + ".ws", @params, token, "GET");

            return (EMS.entitlement)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.entitlement));
        }

        public EMS.listResponse searchEntitlements(EMSToken token, EMS.entitlementEntState? entState, string refId1, string refId2, int? customerId, string customerName, string emailAddress)
        {
            // The parameter keys differ from the argument names: entStatus, cstmrname and emailId.
            // This path is also the one that createEntitlementFromXML PUTs to and
            // getAllEntitlements reads.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            // ToString on a nullable with no value returns an empty string, so a null entState
            // sends entStatus as "". A set value sends the member name.
            @params.Add("entStatus", entState.ToString());
            @params.Add("refId1", refId1);
            @params.Add("refId2", refId2);
            @params.Add("cstmrname", customerName);
            // A null customerId becomes "". For example, 15 becomes "15".
            @params.Add("customerId", customerId == null ? "" : customerId.ToString());
            @params.Add("emailId", emailAddress);

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        // ****************************************

        // PRODUCT KEY APIs

        // ****************************************

        public EMS.listResponse getAllEntitlements(EMSToken token)
        {
            // A GET on the same path as searchEntitlements, but with no filter parameters.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.productKey getProductKeyDetailsById(EMSToken token, String productKey)
        {
            // The key text is placed into the path exactly as given, with no encoding in this
            // method, so any characters it contains end up in the path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/productKey/" + productKey + ".ws", @params, token, "GET");

            return (EMS.productKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.productKey));
        }

        public EMS.entitlement updateProductKey(EMSToken token, int pkId, EMS.productKey productKey)
        {
            // The request body is a productKey, but the response is deserialized as an
            // entitlement. A caller must expect that type.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(productKey));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/productKey/" + pkId.ToString() + ".ws", @params, token, "POST");


            return (EMS.entitlement)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.entitlement));
        }

        /// <summary>
        /// This overload takes the id from productKey.productKeyId instead of a separate argument.
        /// It reports success as a bool instead of returning data.
        /// </summary>
        public bool updateProductKey(EMSToken token, EMS.productKey productKey)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(productKey));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/productKey/" + productKey.productKeyId + ".ws", @params, token, "POST");
            XmlDocument results = (XmlDocument)session.processRequest();

            // A null response document returns false. Any non-null document returns true.
            if (results != null)
            {
                // The deserialized object is discarded, but deserialization still runs. A response
                // that cannot be read as a productKey throws here instead of returning true.
                EMS.productKey result = (EMS.productKey)EMSUtil.XMLToObject(results, typeof(EMS.productKey));
                return true;
            }
            else
            {
                return false;
            }
        }

        // ****************************************

        // ACTIVATION APIs

        // ****************************************

        public EMS.activation activateLicense(EMSToken token, String productKey, String C2V, String comments)
        {

            // Builds an activation request whose input carries exactly one attribute, the C2V
            // text, plus the caller's comments. The product key goes into the path.
            EMS.activation request = new EMS.activation();

            request.activationInput = new EMS.activationInput();

            // A one-element array: the attribute name is the C2V enum member and its value is the
            // caller's C2V string, unchanged.
            request.activationInput.activationAttribute = new EMS.activationAttribute[] { new EMS.activationAttribute(EMS.activationAttributeAttributeName.C2V, C2V) };

            request.activationInput.comments = comments;

            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(request));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/productKey/" + productKey + "/activation.ws", @params, token, "POST");

            XmlDocument results = null;

            // Only the request is guarded. Exceptions from serialization before it, or from
            // deserialization after it, still propagate.
            try
            {
                results = (XmlDocument)session.processRequest();
            }
            catch (EMSException emse)
            {
                // Failure is reported by mutating the caller's token and returning null, so token
                // must be non-null on this path. Success never clears isError, so a flag left by
                // an earlier failure stays set.
                token.isError = true;
                token.ErrorMessage = emse.errorDesc;
                return null;
            }
            // Reached only when processRequest did not throw. The result is cast to XmlDocument
            // and deserialized as an activation.
            return (EMS.activation)EMSUtil.XMLToObject(results, typeof(EMS.activation));
        }

        public EMS.activation getLicenseByActivationId(EMSToken token, String activationId)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/activation/" + activationId + ".ws", @params, token, "GET");

            return (EMS.activation)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.activation));
        }

        // ****************************************

        // TARGET APIs

        // ****************************************

        public EMS.ProtectionKey updateProtectionKey(EMSToken token, EMS.action action, String C2V)
        {
            // Parses the caller's C2V text locally, rebuilds it as a typed hasp_info inside a C2V
            // object, and posts it with the chosen action as a ProtectionKey request.
            EMS.ProtectionKey request = new EMS.ProtectionKey();
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the C2V does not fetch external resources such as DTDs or
            // external entities.
            doc.XmlResolver = null;

            // A null C2V makes the StringReader constructor throw ArgumentNullException. Malformed
            // XML makes Load throw XmlException. Both happen before any request is sent.
            doc.Load(new StringReader(C2V));
            EMS.C2V c2v = new EMS.C2V();
            // The C2V document must deserialize as hasp_info. Its root element has to match that
            // type for XMLToObject to succeed.
            c2v.hasp_info = (EMS.hasp_info)EMSUtil.XMLToObject(doc, typeof(EMS.hasp_info));

            EMS.ProtectionKeyInput protKeyIn = new EMS.ProtectionKeyInput();

            protKeyIn.action = action;
            protKeyIn.C2V = c2v;
            // The input is placed in the request's Item member, and the whole request is then
            // serialized as the XML parameter.
            request.Item = protKeyIn;

            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(request));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target.ws", @params, token, "POST");

            return (EMS.ProtectionKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.ProtectionKey));
        }

        public EMS.ProtectionKey getProtectionKeyCapableDevices(EMSToken token, int endId)
        {
            // The endId argument is used as the entitlement id in the path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/entitlement/" + endId.ToString() + "/target.ws", @params, token, "GET");

            return (EMS.ProtectionKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.ProtectionKey));
        }

        public EMS.listResponse getEntitlementsByKeyId(EMSToken token, string protectionKeyId)
        {
            // The protection key id goes into the path as given. Several entitlements can come
            // back, so the result is a listResponse.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target/" + protectionKeyId + "/entitlement.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.ProtectionKey getFingerprintByKeyId(EMSToken token, string protectionKeyId)
        {
            // The same key-id path with no trailing segment returns the key itself, deserialized
            // as a ProtectionKey.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target/" + protectionKeyId + ".ws", @params, token, "GET");

            return (EMS.ProtectionKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.ProtectionKey));
        }

        public EMS.ProtectionKey getKeyHistoryByKeyId(EMSToken token, string protectionKeyId)
        {
            // Reads the same activation path as getXMLKeyHistoryByKeyId but returns a typed
            // ProtectionKey instead of the raw document.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target/" + protectionKeyId + "/activation.ws", @params, token, "GET");

            return (EMS.ProtectionKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.ProtectionKey));
        }

        public XmlDocument getXMLKeyHistoryByKeyId(EMSToken token, string protectionKeyId)
        {
            // Returns the raw response of the activation-history path without deserializing it.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target/" + protectionKeyId + "/activation.ws", @params, token, "GET");

            return (XmlDocument)session.processRequest();
        }

        public EMS.ProtectionKey getKeyHistoryByKeyId(EMSToken token, string protectionKeyId, string aid)
        {
            // Adds one activation id segment. For key "K" and activation "A", the path is
            // "v71/ws/target/K/activation/A.ws".
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/target" + "/" + protectionKeyId + "/activation/" + aid + ".ws", @params, token, "GET");

            return (EMS.ProtectionKey)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.ProtectionKey));
        }

        public Boolean removePendingUpdates(EMSToken token, string aid)
        {
            // DELETE on an activation's target path. The id goes into the path as given, and the
            // result is unboxed to bool.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/activation/" + aid + "/target.ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        // ****************************************

        // CUSTOMER APIs

        // ****************************************

        public int createCustomer(EMSToken token, EMS.customer customer)
        {
            // PUT on the customer collection path. The result is unboxed to int, with the same
            // null and type rules as the other create methods.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(customer));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer.ws", @params, token, "PUT");


            return (int)session.processRequest();
        }

        public EMS.customer updateCustomer(EMSToken token, int customerId, EMS.customer customer)
        {
            // POST to the customer item path with the serialized customer. The response is
            // deserialized as a customer.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(customer));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer/" + customerId.ToString() + ".ws", @params, token, "POST");


            return (EMS.customer)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.customer));
        }

        public Boolean deleteCustomer(EMSToken token, int customerId)
        {
            // DELETE on the customer item path, unboxed to bool.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer/" + customerId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.customer getCustomerDetailsById(EMSToken token, int customerId)
        {
            // GET on the same customer item path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer/" + customerId.ToString() + ".ws", @params, token, "GET");

            return (EMS.customer)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.customer));
        }

        public EMS.listResponse searchCustomer(EMSToken token, string customerName, string crmId, string refId, int? pageIndex, int? pageSize, string sortCol, string sortOrder, int? vendorId)
        {
            // Every key is always added. Null nullable ints become "", for example pageIndex 2
            // becomes "2" and null becomes "". Null strings stay null entries.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("customerName", customerName);
            @params.Add("crmId", crmId);
            @params.Add("refId", refId);
            @params.Add("pageIndex", pageIndex == null ? "" : pageIndex.ToString());
            @params.Add("pageSize", pageSize == null ? "" : pageSize.ToString());
            @params.Add("sortCol", sortCol);
            @params.Add("sortOrder", sortOrder);
            @params.Add("vendorId", vendorId == null ? "" : vendorId.ToString());

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public EMS.listResponse getAllCustomers(EMSToken token)
        {
            // The same path as searchCustomer, sent with no parameters.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        // ****************************************

        // CONTACT APIs

        // ****************************************

        public EMS.listResponse getContactsByCustomerId(EMSToken token, int customerId)
        {
            // Contacts are listed under the customer path. createContact PUTs to this same path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer/" + customerId.ToString() + "/contact.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        public int createContact(EMSToken token, int customerId, EMS.contact contact)
        {
            // The customer comes from the path and the contact details from the serialized XML.
            // The result is unboxed to int.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(contact));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/customer/" + customerId.ToString() + "/contact.ws", @params, token, "PUT");


            return (int)session.processRequest();
        }

        public EMS.contact updateContact(EMSToken token, int contactId, EMS.contact contact)
        {
            // Updates are keyed by contact id alone, on the separate "contact/{id}.ws" path rather
            // than under the customer.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("XML", EMSUtil.ObjectToXML(contact));

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/contact/" + contactId.ToString() + ".ws", @params, token, "POST");


            return (EMS.contact)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.contact));
        }

        public Boolean deleteContact(EMSToken token, int contactId)
        {
            // DELETE on the contact item path, unboxed to bool.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/contact/" + contactId.ToString() + ".ws", @params, token, "DELETE");

            return (Boolean)session.processRequest();
        }

        public EMS.contact getContactDetailsById(EMSToken token, int contactId)
        {
            // GET on the same contact item path.
            Dictionary<string, string> @params = new Dictionary<string, string>();

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/contact/" + contactId.ToString() + ".ws", @params, token, "GET");

            return (EMS.contact)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.contact));
        }

        public EMS.listResponse getContactDetailsByEmailId(EMSToken token, string contactEmailId)
        {
            // Looks contacts up by email on the contact collection path and returns a list,
            // because the result is a listResponse rather than one contact.
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("contactEmailId", contactEmailId);
            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/contact.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }

        /// <summary>
        /// The argument order here is pageSize before pageIndex, the reverse of searchCustomer, so
        /// positional callers must match this signature. Null page values are sent as "", and null
        /// strings stay null entries.
        /// </summary>
        public EMS.listResponse searchContacts(EMSToken token, string firstName, string lastName, int? pageSize, int? pageIndex, string sortCol, string sortOrder)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params.Add("firstName", firstName);
            @params.Add("lastName", lastName);
            @params.Add("pageIndex", pageIndex == null ? "" : pageIndex.ToString());
            @params.Add("pageSize", pageSize == null ? "" : pageSize.ToString());
            @params.Add("sortCol", sortCol);
            @params.Add("sortOrder", sortOrder);

            //Creates a session used to make the request
            HTTPSession session = new HTTPSession("v71/ws/contact.ws", @params, token, "GET");

            return (EMS.listResponse)EMSUtil.XMLToObject((XmlDocument)session.processRequest(), typeof(EMS.listResponse));
        }
    }
}

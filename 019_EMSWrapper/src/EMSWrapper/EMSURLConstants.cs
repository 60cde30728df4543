/*
 * Relative JSON endpoint names for login verification, product creation and search, and session
 * closing.
 */
using System;

namespace EMSWrapper
{
    class EMSURLConstants
    {
        public const String VERIFY_LOGIN_URL = "verifyLogin.json";
        public const String CREATE_PRODUCT_URL = "createProduct.json";
        public const String SEARCH_PRODUCT_URL = "searchProducts.json";

        public const String CLOSESESSION_URL = "closeSession.json";
    }
}

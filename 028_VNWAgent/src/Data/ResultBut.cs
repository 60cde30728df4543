/*
 * Maps each ActResult to the resource path of its button image for the accept, decline and
 * not-used states; the table is a public static dictionary shared by all callers.
 */
using System.Collections.Generic;

namespace VNWAgent.Data
{
    public class ResultBut
    {
        // картинки кнопок для режима ASR_Only
        public static Dictionary<ActResult, string> PassResult = new Dictionary<ActResult, string>()
        {
            { ActResult.Accept , "/VNClientCSharp;component/Images/accept.png" },
            { ActResult.Decline, "/VNClientCSharp;component/Images/decline.png" },
            { ActResult.Not_Use, "/VNClientCSharp;component/Images/not_use.png" }
        };

    }
}

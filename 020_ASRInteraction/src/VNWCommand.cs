/*
 * Value type holding one request description: the request path (one of the path constants), the
 * method "POST" or "GET", an XML body, and a callback that takes a response string and returns a
 * bool.
 */
using System;

namespace ASRInteraction
{
    internal struct VNWCommand
    {
        public const string PathCommandProcess = "stream/process/";
        public const string PathCommandSesStart = "session/start";
        public const string PathCommandSesEnd = "session/end/";
        public const string PathCommandKeep = "stream/keep/";
        public const string PathCommandGrammAdd = "grammar/add/";
        public const string PathCommandGetThemes = "info/enginesASRCapability/";

        public const string MethodPost = "POST";
        public const string MethodGet = "GET";

        public string PathCommand { get; set; }

        public string Method { get; set; }

        public string XmlData { get; set; }

        public Func<string, bool> PostProcess { get; set; }
    }
}

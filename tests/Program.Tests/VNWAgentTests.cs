/*
 * Checks the XML that XmlHandler builds for the recognition agent and how it reads recognition
 * replies. Commands come back as strings and are parsed with XElement to inspect attributes.
 * Replies go into GetAsrData as strings, and its hypotheses and words are compared field by field.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using VNWAgent.Data;
using VNWAgent.XmlJob;
using Xunit;

public class VNWAgentTests
{
    [Fact]
    public void CommandsAreBuiltAndRecognitionRepliesRead()
    {
        var session = XElement.Parse(XmlHandler.OpenConnection("-1", Measures.eOn, Measures.eOn,
            AsrType.eServerSpeechRecognition, TtsType.eServerSpeechSynthesis, Modes.eModeStreaming, "key", "Общая"));
        // Enum arguments come out as numeric attribute text, as the expected 2 and 1 show.
        Assert.Equal("2", (string)session.Element("asr").Attribute("type"));
        Assert.Equal("2", (string)session.Element("asr").Attribute("measure"));
        Assert.Equal("Общая", (string)session.Element("asr").Element("themes").Element("themeName"));
        Assert.Equal("1", (string)session.Element("mode"));

        var stream = XElement.Parse(XmlHandler.ProcessStream(new List<XElement> { XmlHandler.ProcSoundCommand("AAA=", "-1", true, false, true, false) }));
        var sound = stream.Element("asrCommands").Element("processSound");
        Assert.Equal("False", (string)sound.Attribute("notend"));
        Assert.Equal("...", XElement.Parse(XmlHandler.ReplaceNode(stream.ToString(), XmlHandler.SOUND, "...")).Descendants("sound").Single().Value);

        var hypos = XmlHandler.GetAsrData("<asr><asrPack><hypothesizes><hypo prob=\"1\"><words>" +
            "<word text=\"a\" len=\"300\" index=\"0\" start=\"250\" pNorm=\"1\" end=\"false\"/>" +
            "<word text=\"b\" len=\"200\" index=\"1\" start=\"900\" pNorm=\"1\" end=\"true\"/></words></hypo></hypothesizes></asrPack></asr>");
        var words = hypos.Single().ASRResults;
        // Each word maps start to Start, len to Length and end to End, so the first word reads
        // a:250:300:False.
        Assert.Equal(new[] { "a:250:300:False", "b:900:200:True" }, words.Select(w => w.Text + ":" + w.Start + ":" + w.Length + ":" + w.End));
        // A reply with no recognition data yields null, not an empty list.
        Assert.Null(XmlHandler.GetAsrData("<rStream Status=\"OK\"/>"));

        var culture = CultureInfo.CurrentCulture;
        // Under the invariant culture 0.5 and 0.85 read as decimals, and the finally block
        // restores the caller's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // Here hypo sits directly under asr, without asrPack, hypothesizes or words, and is
            // still found.
            var hypo = XmlHandler.GetAsrData("<asr><hypo prob=\"0.5\"><word text=\"a\" len=\"300\" index=\"0\" start=\"250\" pNorm=\"0.85\" end=\"false\"/></hypo></asr>").Single();
            Assert.Equal(new[] { 0.5, 0.85 }, new[] { hypo.Probability, hypo.ASRResults.Single().PNorm });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

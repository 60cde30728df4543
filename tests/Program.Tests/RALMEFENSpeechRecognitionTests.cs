/*
 * Checks that, with no licence present, the recognition engine refuses to begin a stream with an
 * ASRProtectionException carrying the HASP_NOT_FOUND code, and that disposing it twice does not
 * throw.
 */
using RALMEFEN.SpeechRecognition;
using Xunit;

public class RALMEFENSpeechRecognitionTests
{
    [Fact]
    public void WithNoLicenceTheEngineRefusesAStream()
    {
        var engine = new ASREngine();
        var refused = Assert.Throws<ASRProtectionException>(() => engine.BeginStream(true));
        Assert.Equal(ASRProtectionException.ErrorCode.HASP_NOT_FOUND, refused.ASRErrorCode);
        engine.Dispose();
        engine.Dispose();
    }
}

/*
 * Declares the value sets the agent's speech code passes around: control buttons, synthesis and
 * recognition engine kinds, operations, result states, accept or decline outcomes, grammar formats
 * and streaming modes.
 */
using System.Windows;

using LogLib;

namespace VNWAgent.Data
{
    public enum Buttons 
    {
        ASR,
        TTS
    }

    public enum TtsType
    {
        None,
        TTS,
        /// <summary>
        /// Alias with the same value as TTS (1), so the two names compare equal, and ToString on
        /// that value may print either name.
        /// </summary>
        eServerSpeechSynthesis = TTS
    }

    public enum AsrType
    {
        None,
        IVR,
        LVSR,
        /// <summary>
        /// Has the same value as LVSR (2), while None stays 0, the default of an unset field.
        /// </summary>
        eServerSpeechRecognition = LVSR
    }

    public enum Operations
    {
        Begin_Stream,
        Open_Session,
        Close_Session,
        Speek,
        Stop_Speek,
        Close_Stream,
        Add_Grammar,
        ASR_Process,
        Stop_ASR_Process,
    }

    public enum Result
    {
        Ses_Open,
        Ses_Close,
        TTS_Stop,
        TTS_Start,
        ASR_Stop,
        ASR_Stopping,
        ASR_Start,
        Stream_Open,
        Stream_Close,
        Stop_Transfer,
        Transfer,
        No_Text,
        File_Not_Found,
        File_Work,
        File_Saved,
        File_No_Saved,
        No_Result,
        Restart_Session,
        Mic_Start,
        Mic_Stop,
        Mic_AcoustoStop,
        Ses_Wasnt_Open,
        Path_Choice
    }

    public enum ActResult
    {
        Accept,
        Decline,
        Not_Use
    };

    public enum GrammarType
    {
        WordList,
        SRGS,
        Lattice
    }

    public enum Modes
    {
        Undefined,
        Realtime,
        NoRealtime,
        eModeStreaming = Realtime
    }

}

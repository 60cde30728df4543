/*
 * Read-only pair of begin and end positions; the constructor neither checks nor orders them, so
 * begin may exceed end.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Vad Mark
    /// </summary>
    public class Range : IDisposable
    {
    	protected int m_begin;
    	protected int m_end;

    	public Range(int _begin, int _end)
		{
			m_begin = _begin;
			m_end = _end;
		}

    	/// <summary>
    	/// Only suppresses finalization, since the class holds no resources to release.
    	/// </summary>
    	public void Dispose()
    	{
    		GC.SuppressFinalize(this);
    	}

    	public virtual int Begin
    	{
			get
			{
				return m_begin;
			}
    	}

    	public virtual int End
    	{
			get
			{
				return m_end;
			}
    	}

    	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    	{
    	}

    }

}

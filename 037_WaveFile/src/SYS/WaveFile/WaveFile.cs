/*
 * Wraps a native wave file object. The constructor allocates 200 bytes with @new and constructs
 * the object there. Each public method forwards to a Module1 function and turns a nonzero status
 * into an exception, and Dispose runs the native destructor and frees the memory.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace SYS.WaveFile;

public class WaveFile : IDisposable
{
	private unsafe CWaveFile* m_pWavFile;

	public unsafe WaveFile()
	{
		CWaveFile* ptr = (CWaveFile*)Module1.@new(200uL);
		bool flag = false;
		try
		{
			// If construction throws, flag stays false and the finally frees the raw block; if
			// malloc returned null, the field is left null.
			CWaveFile* ptr2 = ((ptr == null) ? null : ((CWaveFile*)Module1.WaveFileConstruct(ptr)));
			flag = true;
			m_pWavFile = ptr2;
		}
		finally
		{
			if (!flag)
			{
				Module1.delete(ptr);
			}
		}
	}

	private void Destroy()
	{
		ReleaseNative();
	}

	/// <summary>
	/// Сбросить на начало.
	/// </summary>
	public unsafe void ResetFile()
	{
		if (Module1.WaveFileResetFile(m_pWavFile) != 0)
		{
			throw new Exception("Ошибка работы с файлом.");
		}
	}

	/// <summary>
	/// Возвращает размер открытого файла.
	/// </summary>
	public unsafe uint GetSize()
	{
		return Module1.WaveFileGetSize(m_pWavFile);
	}

	/// <summary>
	/// Закрыть файл волны.
	/// </summary>
	public unsafe void Close()
	{
		if (Module1.WaveFileClose(m_pWavFile) != 0)
		{
			throw new Exception("Ошибка при закрытии файла.");
		}
	}

	/// <summary>
	/// Низкоуровнывая процедура разрушения объекта. Освождает выделенные под ресурсы
	/// </summary>
	private unsafe void ReleaseNative()
	{
		CWaveFile* ptr = m_pWavFile;
		if (ptr == null)
		{
			return;
		}
		Module1.WaveFileDestruct(ptr);
		Module1.delete(ptr);
		// Clearing the field makes a second call, such as a repeated Dispose, do nothing.
		m_pWavFile = null;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
	{
		// Both the disposing and the non-disposing paths release the native object.
		if (A_0)
		{
			ReleaseNative();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize((object)this);
	}
}

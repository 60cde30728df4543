/*
 * Queues byte arrays of any length in a linked list and hands them back as arrays of a requested
 * size, splitting or joining stored chunks as needed. dataSize tracks the bytes still held, and
 * the public counters and timestamps record traffic, all updated under one lock.
 */
using System;
using System.Collections.Generic;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Summary description for DataBuffer.
	/// Class with variable chunk size
	/// </summary>
	public class DataBuffer
	{
		private object m_readWriteLocker = new object(); // widely used
		private LinkedList<byte[]> dataChunkList = new LinkedList<byte[]>();
		public int dataSize;
		public DateTime lastRead = DateTime.Now;
		public DateTime lastWrite = DateTime.Now;
		public int totalBytesWritten;
		public int totalBytesRead;

		public void Write(byte[] _data)
		{
			if(_data == null || _data.Length==0)
				return;

			lock(m_readWriteLocker)
			{
				// The caller's array is stored as is, so in the exact-size case of Read that same
				// array object is returned.
				dataChunkList.AddLast(_data);
				dataSize+=_data.Length;
				totalBytesWritten+=_data.Length;
				lastWrite=DateTime.Now;
			}
		}

		public byte[] Read(int _size)
		{
			lock(m_readWriteLocker)
			{
				lastRead=DateTime.Now;					
				if(dataSize==0)
				{
					// Returns null, not an empty array, when nothing is held; lastRead is still
					// updated.
					return null;
				}
						
				if(_size>dataSize)
				{
					_size=dataSize;
				}
						
				LinkedListNode<byte[]> node=dataChunkList.First;
				byte[] dataChunk = null;
				
				if(_size==node.Value.Length)
				{
					dataChunkList.RemoveFirst();
					dataSize-=node.Value.Length;

					dataChunk = node.Value;
				}
				else if(_size<node.Value.Length)
				{
					// part of data will be moved to new linked list item
					byte[] tmp=new byte[_size];
					Buffer.BlockCopy(node.Value,0,tmp,0,_size);
							
					// When the request is shorter than the first chunk, the remainder goes back at
					// the list head so the next Read continues from it.
					byte[] tmp2=new byte[node.Value.Length-_size];
					Buffer.BlockCopy(node.Value,_size,tmp2,0,tmp2.Length);

					dataChunkList.RemoveFirst();
					dataChunkList.AddFirst(tmp2);
					dataSize-=_size;

					dataChunk = tmp;
				}
				else
				{
					byte[] tmp=new byte[_size];

					// Example: with chunks of 3 and 4 bytes, a read of 5 copies the 3-byte chunk
					// whole and removes it, then copies 2 bytes of the 4-byte chunk and puts its
					// last 2 back at the head, leaving dataSize 2.
					for(int bytesReaded=0; bytesReaded<_size; )
					{
						if(node.Value.Length <= _size-bytesReaded)
						{
							Buffer.BlockCopy(node.Value, 0, tmp, bytesReaded, node.Value.Length);
							bytesReaded+=node.Value.Length;
							dataChunkList.RemoveFirst();
							node=dataChunkList.First;
						}
						else
						{
							Buffer.BlockCopy(node.Value, 0, tmp, bytesReaded, _size-bytesReaded);
									
							byte[] tmp2=new byte[node.Value.Length-(_size-bytesReaded)];
							Buffer.BlockCopy(node.Value,_size-bytesReaded,tmp2,0,tmp2.Length);

							dataChunkList.RemoveFirst();
							dataChunkList.AddFirst(tmp2);
							bytesReaded+=_size-bytesReaded;
						}
					}
					dataSize-=_size;
					dataChunk = tmp;
				}

				if(dataChunk!=null)
					totalBytesRead+=dataChunk.Length;

				return dataChunk;
			}
		}

	}
}

using System;
using System.Xml;
using SD.EldeRia.Pro.Core;
using System.IO;
using SD.EldeRia.Pro.Core.Xml;
using System.Diagnostics.CodeAnalysis;
using SD.EldeRia.Pro.Core.Exceptions;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Class which serializes and deserializes in memory. Used to copy objects in locator
	/// </summary>
	public class InMemorySerializerDeserializer : ISerializer, IDisposable
	{
		#region Class Member Declarations
		private readonly MemoryStream _stream;
		private readonly XmlWriter _writer;
		private XmlReader _reader;
		private bool _disposed, _serializing;
		#endregion


		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="encodingToUse">The encoding to use.</param>
		public InMemorySerializerDeserializer(EncodingType encodingToUse)
		{
			_stream = new MemoryStream();
			_writer = XmlUtils.CreateXmlWriter(_stream, CoreUtils.EncodingTypeToTextEncoding(encodingToUse));
			_serializing = true;
		}
		#endregion
		

		#region Class Property Definitions
		/// <summary>
		/// Gets the writer 
		/// </summary>
		/// <value>The writer.</value>
		public XmlWriter Writer
		{
			get
			{
				if(_serializing)
				{
					return _writer;
				}
				else
				{
					throw new InternalErrorException("get_Writer", "InMemorySerializer", "Get access on Writer while Serializer is in deserialization phase");
				}
			}
			set
			{
				throw new NotSupportedException("The writer is already managed by this class, it's  not settable");
			}
		}


		/// <summary>
		/// Gets the reader. If the reader wasn't available yet, it's initted.
		/// </summary>
		/// <value>The reader.</value>
		public XmlReader Reader
		{
			get
			{
				if(_reader == null)
				{
					PrepareForDeserialization();
				}
				return _reader;
			}
		}
		#endregion
	
	
		#region Class Methods
		/// <summary>
		/// Get proper string comparer to sort names.
		/// </summary>
		/// <returns></returns>
		public StringComparer GetNameOrderingComparer()
		{
			return ApplicationUtils.GetNameOrderingComparer();
		}


		/// <summary>
		/// Prepares for deserialization.
		/// </summary>
		public void PrepareForDeserialization()
		{
			this._writer.Flush();
			this._stream.Seek(0, SeekOrigin.Begin);
			this._reader = XmlUtils.CreateXmlReader(_stream);
			this._reader.PrepareReaderForFirstRead();
			this._serializing = false;
		}
		#endregion
	

		#region IDisposable Members
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly")]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		

		/// <summary>
		/// Disposes the unmanged resources
		/// </summary>
		/// <param name="disposing">if set to <c>true</c>, [disposing].</param>
		private void Dispose(bool disposing)
		{
			if(disposing && !_disposed)
			{
				this._writer.Close();
				if(_reader != null)
				{
					this._reader.Close();
				}
				if(_stream.CanRead || _stream.CanWrite)
				{
					this._stream.Close();
					this._stream.Dispose();
				}

				_disposed = true;
			}
		}
		#endregion

	}
}

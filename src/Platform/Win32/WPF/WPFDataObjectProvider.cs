using System;
using System.IO;
using Quaratia.Platform.Win32.WPF.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.WPF
{
	class WPFDataObjectProvider : IDataObjectProvider, IPlatformObject
	{
		readonly System.Windows.IDataObject _WPFDataObject;

		public WPFDataObjectProvider(System.Windows.IDataObject wpfDataObject)
		{
			_WPFDataObject = wpfDataObject;
		}

		#region member properties
		[ComVisible(true)]
		public object this[string dataformat]
		{
			get
			{
				// Returns null rather than throwing when the format is absent.
				if (!GetDataPresent(dataformat))
					return null;

				return GetData(dataformat);
			}
			set
			{
				SetData(dataformat, value);
			}
		}
		[ComVisible(true)]
		public object this[Type type]
		{
			get
			{
				return this[type.FullName];
			}
			set
			{
				this[type.FullName] = value;
			}
		}
		#endregion

		#region member methods
		[ComVisible(true)]
		public object GetData(Type type)
		{
			return GetData(type.FullName);
		}

		[ComVisible(true)]
		public object GetData(string dataformat)
		{
			// Synthetic format that resolves to whatever bitmap representation is present; any
			// failure while converting yields null instead of an exception.
			if (dataformat == "Quaratia.Platform.AxBitmap")
			{
				try
				{
					//iterate through possible interpretations of bitmap data
					//on the clipboard
					string[] possibles = 
					{ 
						"Bitmap" ,
						"System.Drawing.Bitmap", 
						"DeviceIndependentBitmap"
					};
					// Formats are tried in this order and the first one yielding a Stream or
					// InteropBitmap wins; other data types fall through to the next format.
					foreach (string possible in possibles)
					{
						object data = _WPFDataObject.GetData(possible);

						if (data is System.IO.Stream) //DIB
						{							
							Stream raw = (Stream)data;
							// The stream may already have been read, so it is rewound before its
							// header is parsed.
							raw.Seek(0, System.IO.SeekOrigin.Begin);
							Stream withheaders = CreateBitmapStreamFromDib(raw);
							WPFImage image = new Quaratia.Platform.Win32.WPF.Drawing.WPFImage(withheaders);
							return image;
						}
						else if (data is System.Windows.Interop.InteropBitmap) //standard WPF bitmap
						{
							// The bitmap is re-encoded as BMP so the image is built from a stream
							// just as in the DIB case.
							MemoryStream s = new MemoryStream();
							System.Windows.Media.Imaging.BmpBitmapEncoder b = new System.Windows.Media.Imaging.BmpBitmapEncoder();
							b.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(data as System.Windows.Media.Imaging.BitmapSource));
							b.Save(s);
							s.Flush();
							s.Position = 0;
							WPFImage image = new Quaratia.Platform.Win32.WPF.Drawing.WPFImage(s);
							return image;
						}
					}
					//wasn't found
					return null;
				}
				catch (Exception)
				{
					return null;
				}
			}

			// Lookup failures are turned into null, so callers cannot tell an error from absent
			// data.
			try
			{
				return _WPFDataObject.GetData(dataformat);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// This takes raw DIB data (info header followed by the bitmap data),
		/// prepends a file header specifying that it's a bitmap
		/// and returns a Stream of the bitmap
		/// </summary>
		/// <param name="dib">raw DIB data</param>
		private static Stream CreateBitmapStreamFromDib(Stream dib)
		{
			BinaryReader reader = new BinaryReader(dib);

			//read info header to know size
			Int32 infoHeaderSize = reader.ReadInt32();
			reader.ReadBytes(10); //width, height, planes
			Int16 bitCount = reader.ReadInt16();
			Int32 compression = reader.ReadInt32();
			reader.ReadBytes(12); //image size, resolutions
			Int32 clrUsed = reader.ReadInt32();
			int colorTableSize = (clrUsed != 0 ? clrUsed : (bitCount <= 8 ? 1 << bitCount : 0)) * 4;
			if (compression == 3 && infoHeaderSize == 40)
				colorTableSize += 12; //bit-field masks

			int metaSize = 14; //size of file header
			// The first Int32 of a DIB is its info header size, so the remainder counts as pixel
			// data; with a 40-byte header in a 1000-byte stream, bitmapSize is 960 and fileSize is
			// 1014.
			int bitmapSize = (int)(dib.Length) - infoHeaderSize;
			int fileSize = metaSize + infoHeaderSize + bitmapSize;

			MemoryStream fileStream = new MemoryStream(fileSize);
			BinaryWriter binaryWriter = new BinaryWriter(fileStream);
			binaryWriter.Write((byte)66); //'B'
			binaryWriter.Write((byte)77); //'M'

			binaryWriter.Write(fileSize);
			binaryWriter.Write((int)0);
			// Pixel data starts after the 14-byte file header, the info header and any color table
			// or bit-field masks, e.g. offset 54 for a 40-byte header with neither.
			binaryWriter.Write( /* offset */ 14 + infoHeaderSize + colorTableSize);

			// Rewinds past the Int32 already read so the whole DIB, header included, is copied
			// after the file header.
			dib.Position = 0;
			byte[] info = new byte[dib.Length];
			dib.Read(info, 0, (int)dib.Length);
			binaryWriter.Write(info, 0, info.Length);

			// Rewinds so the image reader starts at the 'BM' signature rather than at the end of
			// the written data.
			fileStream.Position = 0;
			return fileStream;
		}

		[ComVisible(true)]
		public bool GetDataPresent(string dataFormat)
		{
			// Reports true if any bitmap representation exists, matching the formats GetData
			// tries.
			if (dataFormat == "Quaratia.Platform.AxBitmap")
			{
				//iterate through possible interpretations of bitmap data
				//on the clipboard
				string[] possibles = 
				{ 
					"Bitmap" ,
					"System.Drawing.Bitmap",
					"DeviceIndependentBitmap"
				};
				foreach (string possible in possibles)
				{
					if (_WPFDataObject.GetDataPresent(possible))
						return true;
				}
			}
			
			return _WPFDataObject.GetDataPresent(dataFormat);
		}

		[ComVisible(true)]
		public void SetData(object item)
		{
			SetData(item.GetType().FullName, item);
		}

		[ComVisible(true)]
		public void SetData(string dataformat, object item)
		{
			if (item == null)
				return;

			var wpfImage = item as WPFImage;
			if (wpfImage != null)
			{
				// The image is stored under the requested format and also as a System.Drawing
				// image so other programs can paste it.
				_WPFDataObject.SetData(dataformat, wpfImage.ImageSource);

				var s = new MemoryStream();
				wpfImage.Save(s, wpfImage.RawFormat);
				s.Position = 0;
				System.Drawing.Image image;
				using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(s))
					image = new System.Drawing.Bitmap(loaded);
				s.Close();
				_WPFDataObject.SetData(image);
			}
			else if (dataformat == System.Windows.DataFormats.Text)
				_WPFDataObject.SetData(dataformat, ((string)item).ToHardReturns());
			else if (dataformat == "Quaratia.Platform.AxBitmap")
			{
				//don't do anything.
			}
			else
			{
				_WPFDataObject.SetData(dataformat, item);
			}
		}

		[ComVisible(true)]
		public void SetData(Type type, object item)
		{
			SetData(type.FullName, item);
		}

		[ComVisible(true)]
		public string[] GetFormats()
		{
			return _WPFDataObject.GetFormats();
		}
		#endregion

		#region properties
		[ComVisible(true)]
		public object NativeObject
		{
			get
			{
				return _WPFDataObject;
			}
		}
		#endregion
	}
}

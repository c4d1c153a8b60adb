/*
 * Converts the document model's RPImageFormat values to the platform drawing layer's AxImageFormat
 * through an extension method, with one case per supported format.
 */
using Quaratia.DocumentModel;
using System;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document {
	internal static class RPImageFormatFunctions {
		public static Quaratia.Platform.Drawing.AxImageFormat ToAxImageFormat(this RPImageFormat format) {
			switch(format) {
				case RPImageFormat.Bmp: return Platform.Drawing.AxImageFormat.Bmp;
				case RPImageFormat.Gif: return Platform.Drawing.AxImageFormat.Gif;
				case RPImageFormat.Jpeg: return Platform.Drawing.AxImageFormat.Jpeg;
				case RPImageFormat.Png: return Platform.Drawing.AxImageFormat.Png;
				// Any value outside the four listed cases, such as an undefined integer cast to
				// the enum, throws here.
				default: throw new ArgumentOutOfRangeException("format");
			}
		}
	}
}

/*
 * Wraps System.Uri but keeps strings that begin with two backslashes and a dot without parsing
 * them. Every member then branches on _Override: it builds its answer from the raw string for
 * those inputs and delegates to the parsed Uri for all others. The constructor picks the mode
 * once, so only one of the two fields is ever in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaratia.Platform
{
	public class AxUri
	{
		#region Local variables
		
		/// <summary>
		/// True when the constructor kept the raw string instead of parsing it; only the
		/// constructor sets it.
		/// </summary>
		private Boolean _Override = false;
		private string _OriginalString;
		private System.Uri _Uri;
		
		#endregion

		public AxUri(string uriString)
		{
			if (!CheckUriString(uriString))
			{
				_Override = true;
				_OriginalString = uriString;
				return;
			}
			try
			{
				_Uri = new System.Uri(uriString);
			}
			catch (Exception innerE)
			{
				// Wraps the parse failure so the message carries the offending string, with the
				// original kept as the inner exception.
				Exception ex = new Exception("AxUriException: uriString " + uriString,innerE);
				throw ex;
			}
		}

		static private Boolean CheckUriString(string uriString)
		{
		    if (uriString.StartsWith("\\\\."))
		    {
		        return false;
		    }
			return true;
		}
		
		#region Overrides
		
		public override string ToString()
		{
			if (_Override)
				return _OriginalString;
			else
				return _Uri.ToString();
		}

		#endregion
		
		#region Public
		
		public string AbsoluteUri
		{
			get
			{
				if (_Override)
				{
					return "file:"+ _OriginalString.Replace(@"\","/");
				}
				else
				{
					return _Uri.AbsoluteUri;
				}
			}
		}

		public Boolean IsUnc
		{
			get
			{
				if (_Override)
				{
					return true;
				}
				else
				{
					return _Uri.IsUnc;
				}
			}
		}
		
		public string LocalPath
		{
			get
			{
				if (_Override)
				{
					return _OriginalString;
				}
				else
				{
					return _Uri.LocalPath;
				}
			}
		}
		
		public string[] Segments
		{
			get
			{
				if (_Override)
				{
					// Splitting \\.\a\b on backslashes gives "", "", ".", "a", "b". Skipping the
					// first three leaves the parts after the prefix, led by "/" as in
					// Uri.Segments.
					var split = _OriginalString.Split('\\');
					List<String> finalList = new List<string>();
					// make first element of array equal to "/" char
					finalList.Add("/");
					for (int x = 3;x <split.Length;x++)
					{
						finalList.Add(split[x]);
					}
					return finalList.ToArray();
				}
				else
				{
					return _Uri.Segments;
				}
			}
		}

		public string Host
		{
			get
			{
				if (_Override)
				{
					var split = _OriginalString.Split('\\');
					// Same split: index 3 is the first part after the prefix, "a" for \\.\a\b.
					return split[3];
				}
				else
				{
					return _Uri.Host;
				}
			}
		}

		public Boolean IsFile
		{
			get
			{
				if (_Override)
				{
					return true;
				}
				else
				{
					return _Uri.IsFile;
				}
			}
		}
		
		public override bool Equals(object obj)
		{
			if (_Override)
			{
				// In raw-string mode this compares against any object's ToString, not only another
				// AxUri.
				return (obj != null && _OriginalString.Equals(obj.ToString()));
			}
			else if (obj is AxUri)
			{
				return _Uri.Equals(((AxUri) obj)._Uri);
			}
			else
			{
				return false;
			}
		}
		
		public override int GetHashCode()
		{
			if (_Override)
			{
				return _OriginalString.GetHashCode();
			}
			else
			{
				return _Uri.GetHashCode();
			}
		}

		#endregion

	}

}

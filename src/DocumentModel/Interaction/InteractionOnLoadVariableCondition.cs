/*
 * Interaction condition holding one string compared against OnLoadVariable, with text properties
 * for display and a single saved entry. The raw value lives in one field. StringValue and
 * StringValueText read it with different fallbacks, and CommitObjectData and LoadObjectData save
 * and restore it under the "string-value" key.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Tools;
using Debug = System.Diagnostics.Debug;

namespace Quaratia.DocumentModel.Interaction
{
	/// <summary>
	/// Summary description for InteractionOnLoadVariableCondition.
	/// </summary>
	[ComVisible(true)]
	internal class InteractionOnLoadVariableCondition : InteractionCondition
	{
		private string _StringValue;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public InteractionOnLoadVariableCondition(PackageObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="id"></param>
		public InteractionOnLoadVariableCondition(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		/// <summary>
		/// String to print
		/// </summary>
		[ComVisible(true)]
		public string StringValue
		{
			// A null value reads as an empty string here.
			get { return _StringValue ?? ""; }
			set { _StringValue = value; }
		}

		/// <summary>
		/// String to print
		/// </summary>
		[ComVisible(true)]
		public string StringValueText
		{
			// A null value reads as the localized "String" placeholder instead; setting either
			// property writes the same field.
			get { return _StringValue ?? Local.GetString("String"); }
			set { _StringValue = value; }
		}

		[ComVisible(true)]
		public override string EditorText
		{
			get 
			{
				// Always the same text: the stored value is not inserted, only a link element
				// holding the word String.
				return string.Format("If OnLoadVariable = \"{0}\"", "<a>String</a>");
			}
		}

		[ComVisible(true)]
		public override string Description
		{
			get 
			{
				// Unlike StringValueText, an empty string also falls back here, and to the
				// unlocalized word String; e.g. a value of "" gives If OnLoadVariable = "String".
				return "If OnLoadVariable = \"" + ((_StringValue != null && _StringValue.Length > 0) ? _StringValue : "String") + "\"";
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:InteractionOnLoadVariableCondition"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("string-value",new Scalar(_StringValue));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_StringValue = ((Scalar)AssociatedContext.GetEntry("string-value")).Value.ToString();
		}
	}
}

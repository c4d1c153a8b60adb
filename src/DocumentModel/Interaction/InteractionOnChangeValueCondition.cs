/*
 * A condition that compares a changed value against a stored string. StringValue reads a null
 * field as empty text, and StringValueText reads it as a localized placeholder. Description uses
 * the word String when the field is null or empty. All setters write the same field, which is
 * saved under "string-value".
 */
using System;
using System.Text;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Interaction
{
  internal class InteractionOnChangeValueCondition : InteractionCondition
  {
    public InteractionOnChangeValueCondition(PackageObject owner)
      : base(owner)
    {
    }

    public InteractionOnChangeValueCondition(PackageObject owner, Guid id)
      : base(owner, id)
    {

    }

    [ComVisible(true)]
    public string StringValue
    {
      get
      {
        if (_StringValue == null)
        {
          return "";
        }
        return _StringValue;
      }
      set
      {
        _StringValue = value;
      }
    }

    [ComVisible(true)]
    public string StringValueText
    {
      get
      {
        if (_StringValue == null)
        {
          return Local.GetString("String");
        }
        return _StringValue;
      }
      set
      {
        _StringValue = value;
      }
    }

    [ComVisible(true)]
    public override string EditorText
    {
      get
      {
        // The text is fixed and wraps the placeholder word in an <a> tag, whatever value is
        // stored.
        return "If Value = \"" + "<a>" + "String" + "</a>" + "\"";

      }
    }

    private string _StringValue;

    [ComVisible(true)]
    public override string Description
    {
      get
      {
        string descriptionText = "If Value = \"";
        if (_StringValue != null && _StringValue.Length > 0)
        {
          descriptionText += _StringValue;
        }
        else
        {
          descriptionText += "String";
        }
        return descriptionText + "\"";
      }
    }

    [ComVisible(true)]
    public override string TypeName
    {
      get
      {
        return "Quaratia:InteractionOnChangeValueCondition";
      }
    }

    [ComVisible(true)]
    public override void CommitObjectData()
    {
      AssociatedContext.SaveEntry("string-value", new Scalar(_StringValue));
    }

    [ComVisible(true)]
    public override void LoadObjectData()
    {
      // The stored scalar's Value is converted with ToString, so a successful load always leaves a
      // string in the field.
      _StringValue = ((Scalar)AssociatedContext.GetEntry("string-value")).Value.ToString();
    }

  }
}

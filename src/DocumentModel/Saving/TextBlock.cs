/*
 * Wraps a KeyedDictionary that stores a text block, with "*type" naming its kind, "text" holding
 * the string and "property-dictionary" holding extra properties. IsTextBlock recognises plain and
 * rich blocks, and GetTextBlock picks TextBlock or RichTextBlock from the type and returns null
 * for any other type.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
	internal class TextBlock
	{
		[ComVisible(true)]
    public KeyedDictionary AssociatedDictionary { [ComVisible(true)] get; private set; }

    /// <summary>
    /// Leaves the dictionary empty, without the "*type" entry the public text constructor writes.
    /// </summary>
    protected TextBlock()
    {
        AssociatedDictionary = new KeyedDictionary();
    }

    public TextBlock(string text)
    {
      AssociatedDictionary = new KeyedDictionary();
      AssociatedDictionary["*type"] = "text-block";
      AssociatedDictionary["text"] = text;
    }

    /// <summary>
    /// Uses the dictionary as given without checking its type, so edits through this wrapper change
    /// that same dictionary.
    /// </summary>
    public TextBlock(KeyedDictionary dict)
    {
      AssociatedDictionary = dict;
    }

    [ComVisible(true)]
    public static bool IsTextBlock(Saveable s)
    {
      // Anything that is not a KeyedDictionary, or one without a "*type" key, is reported as not a
      // text block.
      KeyedDictionary kd = s as KeyedDictionary;
      if (kd != null && kd.ContainsKey("*type"))
      {
        return (string)kd["*type"] == "text-block" || (string)kd["*type"] == "rich-text-block";
      }
      return false;
    }

    [ComVisible(true)]
    public static TextBlock GetTextBlock(KeyedDictionary dict)
    {
      string type = (string)dict["*type"];

      if (type == "text-block")
        return new TextBlock(dict);
      else if (type == "rich-text-block")
        return new RichTextBlock(dict);

      return null;
    }

    [ComVisible(true)]
    public virtual string Text 
    { 
      [ComVisible(true)] 
      get
      {
        return (string)AssociatedDictionary["text"];
      }
      [ComVisible(true)]
      set
      {
        AssociatedDictionary["text"] = value;
      }
    }

    [ComVisible(true)]
    public KeyedDictionary Properties
    { 
      [ComVisible(true)] 
      get
      {
        // When the stored entry is null, a new dictionary is created and stored, so later reads
        // return that same instance and changes to it are kept.
        KeyedDictionary retVal = (KeyedDictionary)AssociatedDictionary["property-dictionary"];

        if (retVal == null)
        {
          retVal = new KeyedDictionary();
          AssociatedDictionary["property-dictionary"] = retVal;
        }

        return retVal;
      }
      [ComVisible(true)]
      set
      {
        AssociatedDictionary["property-dictionary"] = value;
      }
    }
	}
}

using System.Collections.Generic;
using System.Linq;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// A choice among entries shown as images (or text where an entry has none); Value is the
    /// picked entry's value, DefaultValue the one picked at first.
    /// </summary>
    internal class ImageListValueCommandInfo : CommandInfo
    {
        public ImageListValueCommandInfo(IEnumerable<ImageListValueItem> items, object defaultValue)
            : base(CommandType.ImageValueList)
        {
            Items = items.ToArray();
            DefaultValue = defaultValue;
            _Value = defaultValue;
        }

        public ImageListValueItem[] Items { get; private set; }

        public object DefaultValue { get; private set; }
    }

    internal class ImageListValueItem
    {
        public ImageListValueItem(IImage icon, string text, object value)
        {
            Icon = icon;
            Text = text;
            Value = value;
        }

        public IImage Icon { get; private set; }
        public string Text { get; private set; }
        public object Value { get; private set; }
    }
}

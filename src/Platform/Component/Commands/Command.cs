/*
 * Defines keyboard shortcuts and named commands. A CommandShortcut checks its modifier keys in the
 * constructor. It then passes them with the key to the platform's RemapShortcut and keeps only the
 * values that call returns. Its localized properties pass that stored pair through
 * Local.GetKeyData and split the result into modifier bits and key-code bits. A Command links
 * itself to its CommandInfo on construction and raises EnabledChanged or VisibleChanged only when
 * the matching flag actually changes. CreateCommands builds one command per name, pairing each
 * with the info at the same index.
 */
using System;
using System.Collections.Generic;
using Quaratia.International;
using Quaratia.Constants;

namespace Quaratia.Platform.Component.Commands
{
    internal class CommandShortcut
    {
        private const AxKeys VALID_MODIFIERS = AxKeys.Shift | AxKeys.Control | AxKeys.Alt;

        private readonly AxKeys _Modifiers;
        private readonly AxKeys _Key;

        public AxKeys Modifiers
        {
            get { return _Modifiers; }
        }
        public AxKeys Key
        {
            get { return _Key; }
        }

        public CommandShortcut(AxKeys modifiers, AxKeys key)
        {
            // No modifiers at all is allowed. Otherwise at least one of Control, Alt or Shift must
            // be present and Shift alone is rejected, so Control|Shift passes while Shift throws.
            // Extra bits next to a valid modifier are not checked here.
            if (modifiers != AxKeys.None)
            {
                if (((modifiers & VALID_MODIFIERS) == 0) || (modifiers == AxKeys.Shift))
                {
                    throw new InvalidOperationException(
                        "The modifiers must be some combination of control, alt, and shift, but cannot be only shift.");
                }
            }

            // The fields hold the values returned by the platform remapping, so Modifiers and Key
            // can differ from the constructor arguments.
            AxPlatform.Features.RemapShortcut(modifiers, key, out _Modifiers, out _Key);
        }

        public AxKeys LocalizedModifiers
        {
            // Localizes the combined key data and keeps only its modifier bits. LocalizedKey
            // applies the key-code mask to the same call, and LocalizedKeyData joins the two parts
            // again.
            get { return Local.GetKeyData(Modifiers | Key) & AxKeys.Modifiers; }
        }
        public AxKeys LocalizedKey
        {
            get { return Local.GetKeyData(Modifiers | Key) & AxKeys.KeyCode; }
        }
        public AxKeys LocalizedKeyData
        {
            get { return LocalizedModifiers | LocalizedKey; }
        }
    }


    internal sealed class Command
    {
        public Command(string name, CommandInfo info)
            : base()
        {
            Name = name;
            Info = info;
            // Sets the back-reference on the info, so an info object given to a second Command
            // ends up pointing at the later one.
            info.Command = this;
        }

        public string Name { get; private set; }
        public string FriendlyName { get; set; }
        public CommandInfo Info { get; private set; }

        private bool _Enabled = true;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                // The event fires only on an actual change, so setting the same value again raises
                // nothing.
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        private bool _Visible = true;

        public bool Visible
        {
            get { return _Visible; }
            set
            { 
                if (_Visible != value)
                {
                    _Visible = value;
                    OnVisibleChanged(EventArgs.Empty); 
                }
            }
        }

        public event EventHandler VisibleChanged;
        private void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null) VisibleChanged(this, e);
        }

        public event EventHandler EnabledChanged;
        private void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null) EnabledChanged(this, e);
        }

        public static IEnumerable<Command> CreateCommands(string[] commandNames, CommandInfo[] infos)
        {
            Command[] ret = new Command[commandNames.Length];
            // The loop runs over the names, so infos needs at least as many entries as
            // commandNames. Any extra infos are ignored.
            for (int i = 0; i < commandNames.Length; i++)
            {
                Command c = new Command(commandNames[i], infos[i]);
                ret[i] = c;
            }
            return ret;
        }
    }
}

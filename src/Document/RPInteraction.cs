/*
 * Exposes one interaction as a list of RPEvent wrappers over the events of its InteractionTreeMap,
 * and joins the text of those events into a single description. The list is built on first read
 * and then kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    public class RPInteraction:RPObject
    {
        private List<RPEvent> _Events;
        
        internal RPInteraction(InteractionTreeMap i) : base (i)
        { }

        public IEnumerable<RPEvent> Events
        {
            get
            {
                //Use Lazy Initialization
                if (_Events == null)
                {
                    // The list is built once and cached, so events added to the model after the
                    // first read do not appear in it.
                    InteractionTreeMap i = this.GetObjectTypedAs<InteractionTreeMap>();
                    _Events = new List<RPEvent>();

                    foreach (DocumentModel.Interaction.InteractionEvent ie in i.GetEvents())
                    {
                        // Each event receives this interaction as its owner.
                        _Events.Add(new RPEvent(ie, this));
                    }
                }

                return _Events;
            }
        }

        /// <summary>
        /// Returns a simple text description of the interaction.
        /// Events are separated by single blank lines.
        /// </summary>
        public string InteractionDescription
        {
            get
            {
                var b = new StringBuilder();

                bool first = true;
                foreach (RPEvent i in Events)
                {
                    if (!first)
                    {
                        b.Append("\n\n");
                    }
                    else
                    {
                        first = false;
                    }

                    b.Append(i.EventDescription);
                }

                // Trim removes leading and trailing whitespace from the joined text, and no events
                // give an empty string.
                return b.ToString().Trim();
            }
        }
    }
}

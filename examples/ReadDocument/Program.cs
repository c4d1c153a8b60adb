using System;
using Quaratia.Document;
using Quaratia.Document.Widgets;

namespace ReadDocument
{
    /// <summary>
    /// Loads the document named on the command line and prints its pages, each with its notes, its
    /// interactions and its widgets (kind, name, text, position), the widgets inside groups and
    /// panel states indented under their parent.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ReadDocument <document>");
                return 1;
            }
            RPDocument doc = RPDocument.Load(args[0]);
            foreach (RPTreeMapNode node in doc.Sitemap.RootNodes)
            {
                PrintPages(doc, node);
            }
            return 0;
        }

        private static void PrintPages(RPDocument doc, RPTreeMapNode node)
        {
            if (node.NodeType == RPTreeMapNodeType.PackageHandle)
            {
                using (RPPackage package = doc.LoadPackage((RPPackageHandle)node.NodeValue))
                {
                    RPPage page = package as RPPage;
                    if (page != null)
                    {
                        Console.WriteLine("Page " + page.PackageName);
                        PrintNotes(page.NotesAnnotation, "  ");
                        if (page.HasInteraction)
                        {
                            PrintInteraction(page.Interaction, "  ");
                        }
                        PrintWidgets(page.Diagram, "  ");
                    }
                }
            }
            foreach (RPTreeMapNode child in node.ChildNodes)
            {
                PrintPages(doc, child);
            }
        }

        private static void PrintWidgets(IRPWidgetContainer container, string indent)
        {
            foreach (RPWidget widget in container.Widgets)
            {
                RPRectangle r = widget.Rectangle;
                RPTextWidget textWidget = widget as RPTextWidget;
                Console.WriteLine(indent + widget.GetType().Name.Substring(2) + " \"" + widget.Name + "\" at " + r.X + "," + r.Y
                    + " size " + r.Width + "x" + r.Height + (textWidget != null ? ": " + textWidget.Text : ""));
                if (widget.IsAnnotated)
                {
                    PrintNotes(widget.Annotation, indent + "  ");
                }
                if (widget.HasInteraction)
                {
                    PrintInteraction(widget.Interaction, indent + "  ");
                }
                PrintWidgets(widget, indent + "  ");
                RPDynamicPanel panel = widget as RPDynamicPanel;
                if (panel != null)
                {
                    foreach (RPPanelDiagram state in panel.PanelStates)
                    {
                        Console.WriteLine(indent + "  State " + state.DiagramName);
                        PrintWidgets(state, indent + "    ");
                    }
                }
            }
        }

        private static void PrintNotes(RPAnnotation notes, string indent)
        {
            foreach (string name in notes.PropertyNames)
            {
                if (!notes.IsPropertyEmpty(name))
                {
                    Console.WriteLine(indent + "Note " + name + ": " + notes.GetPropertyTextValue(name));
                }
            }
        }

        private static void PrintInteraction(RPInteraction interaction, string indent)
        {
            foreach (string line in interaction.InteractionDescription.Split('\n'))
            {
                Console.WriteLine(indent + line);
            }
        }
    }
}

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;
using Moq;
using Quaratia.Legacy.Version3_1;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Xunit;
using Button = Quaratia.Legacy.Version3_1.DocumentModel.Objects.Button;
using ListBox = Quaratia.Legacy.Version3_1.DocumentModel.Objects.ListBox;

namespace Quaratia.Tests
{
    /// <summary>The older 3.1 model's jobs, each through its own entry point.</summary>
    [Collection("Legacy")]
    public class LegacyTests
    {
        // A 2.0 XML document in the shape XmlDocumentLoadingContext reads: "Shop", one page "Home"
        // holding a button "Send order" with its annotation, plus the sitemap, prototype, report and libraries.
        static XElement S(string v) { return new XElement("Scalar", new XAttribute("Type", "String"), new XAttribute("Value", v)); }
        static XElement I(int v) { return new XElement("Scalar", new XAttribute("Type", "Integer"), new XAttribute("Value", v)); }
        static XElement F(float v) { return new XElement("Scalar", new XAttribute("Type", "Single"), new XAttribute("Value", v)); }
        static XElement R(Guid id) { return new XElement("Reference", new XAttribute("UniqueIdentifier", id)); }
        static XElement L(params XElement[] items) { return new XElement("List", items); }
        static XElement[] Entries(object[] kv)
        {
            return Enumerable.Range(0, kv.Length / 2).Select(i => new XElement("Entry",
                new XElement("Key", kv[2 * i] is string ? S((string)kv[2 * i]) : kv[2 * i]),
                new XElement("Value", kv[2 * i + 1] is string ? S((string)kv[2 * i + 1]) : kv[2 * i + 1]))).ToArray();
        }
        static XElement D(params object[] kv) { return new XElement("Dictionary", Entries(kv)); }
        static XElement Obj(Guid id, string type, params object[] kv)
        {
            return new XElement("Object", new XAttribute("UniqueIdentifier", id), new XAttribute("TypeName", "Quaratia:" + type), Entries(kv));
        }

        static readonly Guid Doc = Guid.NewGuid(), Map = Guid.NewGuid(), Tree = Guid.NewGuid(), Node = Guid.NewGuid(),
            Page = Guid.NewGuid(), Diagram = Guid.NewGuid(), Ok = Guid.NewGuid(), Ann = Guid.NewGuid(), DocAnn = Guid.NewGuid(),
            Key = Guid.NewGuid(), Proto = Guid.NewGuid(), Rep = Guid.NewGuid(), Lib1 = Guid.NewGuid(), Lib2 = Guid.NewGuid();
        static readonly Guid[] Boxes = Enumerable.Range(0, 4).Select(i => Guid.NewGuid()).ToArray();
        static readonly string[] Corners = { "TopLeft", "TopRight", "BottomLeft", "BottomRight" };

        internal static XmlDocument Version2Document()
        {
            var objects = new XElement("ObjectList",
                Obj(Doc, "DesignDocument", "annotations", D(R(Ok), R(Ann), R(Doc), R(DocAnn)), "property-keys", D("Quaratia::DiagramObject", R(Key)), "measurement-units", "Pixels",
                    "sitemap", R(Map), "prototype", R(Proto), "report", R(Rep), "template-library", R(Lib1), "reference-library", R(Lib2)),
                Obj(Map, "Sitemap", "node-table", D(R(Node), R(Page)), "tree", R(Tree)),
                Obj(Tree, "Tree", "children", L(R(Node))),
                Obj(Node, "Node", "children", L(), "parent-node", R(Tree), "tree", R(Tree)),
                Obj(Page, "Page", "diagram", R(Diagram), "allow-templates", "True", "name", "Home"),
                Obj(Diagram, "Diagram", "allow-templates", "True", "diagram-objects", L(R(Ok)), "group-id-to-objects", D(),
                    "object-to-group-ids", D(), "ann-link-list", L()),
                Obj(Ok, "DiagramObject:Button", "location-x", F(10), "location-y", F(20), "border-color", I(Color.Black.ToArgb()),
                    "fill-color", I(Color.White.ToArgb()), "font-name", "Arial", "font-size", F(10), "font-bold", "True",
                    "font-italic", "False", "font-underline", "False", "fore-color", I(Color.Black.ToArgb()), "border-width", F(1),
                    "vertical-alignment", "Center", "horizontal-alignment", "Center", "resize-boxes", L(Boxes.Select(R).ToArray()),
                    "parent", R(Diagram), "links", L(), "text-value", "Send order", "wordwrap", "False"),
                Obj(Ann, "Annotation", "name", "Submit", "label", "submit button", "annotated-object", R(Ok), "values", D()),
                Obj(DocAnn, "Annotation", "name", "Shop", "label", "", "annotated-object", R(Doc), "values", D()),
                Obj(Key, "PropertyKey", "propertykey-type", "Quaratia::DiagramObject", "propertykey-items", L(), "name-index", D()),
                Obj(Proto, "Prototype", "destination-folder", "", "show-annotations", "True", "link-style", "DisplayMultipleTargetsOnly",
                    "design-document", R(Doc), "element-fields", L()),
                Obj(Rep, "Report", "report-path", "", "number-docs", I(0), "element-table-fields", L()),
                Obj(Lib1, "Library", "name", "Templates", "library-elements", L(), "elements", D()),
                Obj(Lib2, "Library", "name", "References", "library-elements", L(), "elements", D()));
            for (int i = 0; i < 4; i++)
                objects.Add(Obj(Boxes[i], "ResizeBox", "offset-width", F(i % 2 * 80), "offset-height", F(i / 2 * 25), "name", Corners[i],
                    "position", Corners[i], "allowed-movement-freedom", "LeftRight,UpDown", "allow-user-move", "True"));
            var xml = new XmlDocument();
            xml.LoadXml(new XElement("DesignDocument", objects).ToString());
            return xml;
        }

        [Fact]
        public void Version2XmlDocumentLoadsItsPagesWidgetsAndAnnotations()
        {
            var template = new DesignDocument();
            var doc = new XmlDocumentLoadingContext(Version2Document(), template).Load();

            Assert.Equal("Shop", doc.Name);
            Page home = doc.Sitemap.GetPage(doc.Sitemap.Tree.All.Single());
            Assert.Equal("Home", home.Name);
            var ok = (Button)home.Diagram.DiagramObjects.Cast<DiagramObject>().Single();
            Assert.Equal("Send order", ok.Text);
            Assert.Equal(new PointF(10, 20), (PointF)ok.Location);
            Assert.Equal("Submit", doc.GetAnnotation(ok).NameOld);
            Assert.Equal("submit button", ok.Name);
        }

        [Fact]
        public void Version3DocumentsAreReadWithTheTemplateStylesAndSavedAsGzip()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "old.xml"), target = Path.Combine(dir, "new.rp");
            Version2Document().Save(src);
            // FileIO loads the same template from the program folder, which here is the test host's.
            var template = DocumentSaving.LoadDesignDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Legacy", "LegacyTemplate.rp"), null);

            var doc = DocumentSaving.LoadDesignDocument(src, template);
            Style button = doc.GetDefaultStyle("Quaratia:DiagramObject:Button");
            Assert.NotSame(template.GetDefaultStyle("Quaratia:DiagramObject:Button"), button);
            Assert.Equal(StringAlignment.Center, button.HorizontalAlignment);
            ApplicationFiles.Initialize();
            doc.ConvertFor35Stage1();
            doc.ConvertFor35Stage2();
            DocumentSaving.Save(doc, target);
            ApplicationFiles.Cleanup();

            Assert.True(FileIO.IsLegacyFile(src));
            Assert.True(FileIO.IsLegacyFile(target));
            using (var saved = new StreamReader(new GZipStream(File.OpenRead(target), CompressionMode.Decompress)))
                Assert.Contains("Send order", saved.ReadToEnd());
            Assert.False(FileIO.IsLegacyFile(typeof(LegacyTests).Assembly.Location));
            Directory.Delete(dir, true);
        }

        static T Place<T>(T obj, float x, float y, float width, float height) where T : DiagramObject
        {
            obj.Location = new PointF(x, y);
            obj.ResizeBoxes[ResizeBoxPosition.BottomRight].MoveBox(new SizeF(width, height), ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown);
            obj.Resize();
            return obj;
        }

        [Fact]
        public void WidgetsRenderWithGdiPlus()
        {
            var doc = new DesignDocument();
            var rect = Place(new RectangleObject(doc), 10, 10, 40, 30);
            rect.FillColor = Color.Red;
            var button = Place(new Button(doc), 60, 10, 50, 20);
            using (var bmp = new Bitmap(120, 60))
            {
                using (var gfx = Graphics.FromImage(bmp))
                {
                    gfx.Clear(Color.White);
                    var ctx = new DiagramRenderingContext(gfx, DiagramRenderType.Graphics);
                    rect.Render(ctx);
                    button.Render(ctx);
                }
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(30, 25).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(10, 25).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), bmp.GetPixel(64, 14).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(55, 50).ToArgb());
            }
        }

        /// <summary>Each timer tick answers the dialog on top, in turn; a click that opens another
        /// dialog is posted, so the tick returns before that dialog's loop starts.</summary>
        static void Answer(Form dialog, params Action<Form>[] steps)
        {
            int step = 0, ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) => {
                Form top = Application.OpenForms.Cast<Form>().Last();
                if (step < steps.Length && top.Visible)
                    top.BeginInvoke(steps[step++], top);
                else if (++ticks > 100)
                    dialog.Close();
            };
            timer.Start();
            dialog.ShowDialog();
            timer.Dispose();
        }

        static Control Find(Form form, string name) { return form.Controls.Find(name, true).Single(); }
        static void Click(Form form, string name) { ((IButtonControl)Find(form, name)).PerformClick(); }

        [Fact]
        public void EditorsTakeASelectionAndGiveItBack()
        {
            var doc = new DesignDocument();
            var list = new ListBox(doc);
            list.Options = new ArrayList { new SelectObject(doc, "Red", true), new SelectObject(doc, "Green", false) };
            var editor = new Mock<IDiagramEditor>();
            editor.Setup(e => e.ApplyEdit(It.IsAny<DocumentEdit>())).Callback<DocumentEdit>(edit => edit.Commit());
            EditMode mode;

            var dropdown = (Form)list.GetEditor(editor.Object, out mode);
            Assert.Equal(EditMode.ModalDialog, mode);
            Answer(dropdown,
                f => { var checks = (CheckedListBox)Find(f, "CheckList"); checks.SetItemChecked(1, true); checks.SelectedIndex = 0; Click(f, "EditButton"); },
                f => { Assert.IsType<SelectItemEditor>(f); Find(f, "NameTextBox").Text = "Crimson"; Click(f, "OKButton"); },
                f => Click(f, "AddListButton"),
                f => { Assert.IsType<SelectAddItemsEditor>(f); Find(f, "ListTextBox").Text = "Blue\r\nWhite"; Click(f, "OKButton"); },
                f => f.AcceptButton.PerformClick());
            Assert.Equal(new[] { "Crimson", "Blue", "White", "Green" }, list.Options.Cast<SelectObject>().Select(o => o.TextValue));
            Assert.Equal(new[] { true, false, false, true }, list.Options.Cast<SelectObject>().Select(o => o.Selected));

            var button = new Button(doc);
            doc.Sitemap.GetPage(doc.Sitemap.Tree.All[0]).Diagram.DiagramObjects.Add(button);
            var panel = (Control)button.GetEditor(editor.Object, out mode);
            Assert.Equal(EditMode.InPlace, mode);
            using (var form = new Form())
            {
                // The diagram editor shows the editor over the widget, and hiding it saves the text.
                form.Controls.Add(panel);
                form.Show();
                panel.Controls.OfType<TextBoxBase>().Single().Text = "Send";
                panel.Visible = false;
            }
            Assert.Equal("Send", button.Text);
        }

        [Fact]
        public void PrototypeRendersThePagesHtmlAndScripts()
        {
            var doc = new XmlDocumentLoadingContext(Version2Document(), new DesignDocument()).Load();
            Page home = doc.Sitemap.GetPage(doc.Sitemap.Tree.All.Single());
            var button = (Button)home.Diagram.DiagramObjects[0];
            button.AddLink().AddTarget().Hyperlink = "page://" + home.PageFragmentIdentifier;

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var prototype = doc.Prototype;
            prototype.DestinationFolder = dir;
            // The settings come from the program folder: here the test's, not the test host's
            // (GUIguidePrototype.xml, read from there directly, is left out with the guidelines).
            prototype.ShowGuidelines = false;
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultSettings", "Prototype_Files");
            foreach (var field in new[] { "FrameTemplate.html", "PrototypeTemplate.xml", "Resources" })
                typeof(Prototype).GetField("_" + Path.GetFileNameWithoutExtension(field) + (field == "Resources" ? "Folder" : "Path"),
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(prototype, Path.Combine(settings, field));
            // Render ends by opening the start page in the browser, or (here) by telling that none could.
            var host = new Form();
            Form message = null;
            Exception error = null;
            Answer(host, f => { try { prototype.Render(); } catch (Exception e) { error = e; } }, f => { message = f; f.Close(); }, f => f.Close());
            Assert.Null(error);
            Assert.IsAssignableFrom<Form>(message);
            Assert.NotSame(host, message);

            Assert.Contains("Home.html", File.ReadAllText(Path.Combine(dir, "Shop_Start.html")));
            Assert.Contains("<A href=\"Home.html\" target=\"mainFrame\">", File.ReadAllText(Path.Combine(dir, "SiteTree.html")));
            Assert.True(File.Exists(Path.Combine(dir, "Resources", "doc.gif")));
            Assert.Contains("value=\"Send order\"", File.ReadAllText(Path.Combine(dir, "Home.html")));
            string script = File.ReadAllText(Path.Combine(dir, "Home_files", "ubiquity_script.js"));
            Assert.Contains("var u0 = document.getElementById(\"u0\");", script);
            Assert.Contains("u0.onclick = function() { UbiquityOpen(\"Home.html\", \"\"); return false; };", script);
            Directory.Delete(dir, true);
        }
    }
}

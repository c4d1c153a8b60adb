/*
 * Exercises the older 3.1 model end to end: loading a 2.0 XML document, reading a document with
 * template styles and saving it as gzip, converting a 3.1 binary file into the current model
 * through the staged loader, rendering widgets with GDI+, driving modal editors, and writing a
 * prototype. Objects describes one small document as an XML object list; Version2Document wraps it
 * as the 2.0 file, and SaveVersion31Document re-encodes the same list in the binary 3.1 form, so
 * both formats hold the same page, button and annotation. Parts that read from the program folder
 * are pointed at the test's output folder through mocks or private fields set by reflection, and
 * tests that write files work in a fresh temporary folder they delete at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
using Current = Quaratia.DocumentModel;
using LegacyFileLoader = Quaratia.DocumentModel.Saving.LegacyFileLoader;
using Button = Quaratia.Legacy.Version3_1.DocumentModel.Objects.Button;
using ListBox = Quaratia.Legacy.Version3_1.DocumentModel.Objects.ListBox;

namespace Quaratia.Tests
{
    /// <summary>The older 3.1 model's jobs, each through its own entry point.</summary>
    [Collection("Platform")]
    public class LegacyTests
    {
        // A 2.0 XML document in the shape XmlDocumentLoadingContext reads: "Shop", one page "Home"
        // holding a button "Send order" with its annotation, plus the sitemap, prototype, report and libraries.
        static XElement S(string v) { return new XElement("Scalar", new XAttribute("Type", "String"), new XAttribute("Value", v)); }
        /// <summary>
        /// Each scalar carries its type name and its value's XML text as attributes, so F(10) gives
        /// Value "10".
        /// </summary>
        static XElement I(int v) { return new XElement("Scalar", new XAttribute("Type", "Integer"), new XAttribute("Value", v)); }
        static XElement F(float v) { return new XElement("Scalar", new XAttribute("Type", "Single"), new XAttribute("Value", v)); }
        /// <summary>
        /// Objects refer to one another only by id, which lets the list hold cycles such as the
        /// node and the tree pointing at each other.
        /// </summary>
        static XElement R(Guid id) { return new XElement("Reference", new XAttribute("UniqueIdentifier", id)); }
        static XElement L(params XElement[] items) { return new XElement("List", items); }
        /// <summary>
        /// kv alternates key and value; a string becomes a String scalar and an XElement goes in as
        /// it is, so ("name", "Home") gives one Entry holding S("name") and S("Home"). An odd last
        /// item has no partner and is dropped by the halved count.
        /// </summary>
        static XElement[] Entries(object[] kv)
        {
            return Enumerable.Range(0, kv.Length / 2).Select(i => new XElement("Entry",
                new XElement("Key", kv[2 * i] is string ? S((string)kv[2 * i]) : kv[2 * i]),
                new XElement("Value", kv[2 * i + 1] is string ? S((string)kv[2 * i + 1]) : kv[2 * i + 1]))).ToArray();
        }
        static XElement D(params object[] kv) { return new XElement("Dictionary", Entries(kv)); }
        /// <summary>
        /// An object carries its id, its prefixed type name and one Entry per property, in the
        /// order given.
        /// </summary>
        static XElement Obj(Guid id, string type, params object[] kv)
        {
            return new XElement("Object", new XAttribute("UniqueIdentifier", id), new XAttribute("TypeName", "Quaratia:" + type), Entries(kv));
        }

        /// <summary>
        /// The ids are made once when the class is first used and are shared by both encodings, so
        /// references match across the XML and binary forms.
        /// </summary>
        static readonly Guid Doc = Guid.NewGuid(), Map = Guid.NewGuid(), Tree = Guid.NewGuid(), Node = Guid.NewGuid(),
            Page = Guid.NewGuid(), Diagram = Guid.NewGuid(), Ok = Guid.NewGuid(), Ann = Guid.NewGuid(), DocAnn = Guid.NewGuid(),
            Key = Guid.NewGuid(), Proto = Guid.NewGuid(), Rep = Guid.NewGuid(), Lib1 = Guid.NewGuid(), Lib2 = Guid.NewGuid();
        /// <summary>
        /// One resize box per corner, in the order of Corners.
        /// </summary>
        static readonly Guid[] Boxes = Enumerable.Range(0, 4).Select(i => Guid.NewGuid()).ToArray();
        static readonly string[] Corners = { "TopLeft", "TopRight", "BottomLeft", "BottomRight" };

        static XElement Objects()
        {
            // The document's annotations dictionary pairs Ok with Ann and Doc with DocAnn, and the
            // sitemap's node table pairs Node with Page, matching each annotation's
            // annotated-object and the page under the tree node.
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
            // Offsets place the boxes at the corners of an 80 by 25 area: i % 2 * 80 gives 0 or 80
            // across and i / 2 * 25 gives 0 or 25 down, so BottomRight (i = 3) sits at 80, 25.
            for (int i = 0; i < 4; i++)
                objects.Add(Obj(Boxes[i], "ResizeBox", "offset-width", F(i % 2 * 80), "offset-height", F(i / 2 * 25), "name", Corners[i],
                    "position", Corners[i], "allowed-movement-freedom", "LeftRight,UpDown", "allow-user-move", "True"));
            return objects;
        }

        internal static XmlDocument Version2Document()
        {
            // The loader takes an XmlDocument, so the XElement tree is written out as text and
            // read back.
            var xml = new XmlDocument();
            xml.LoadXml(new XElement("DesignDocument", Objects()).ToString());
            return xml;
        }

        // The same document as a 3.1 file, in the shape BinaryDocumentPersistenceContext reads: a gzip
        // stream of Int32 tags, the version, the string table, each object (id, type name, dictionary).
        // From 3.0 on the document keeps its name and styles and a widget its style overrides.
        static void SaveVersion31Document(string file)
        {
            // A fresh list is built here, so the 3.0 entries added below stay out of the tree
            // Version2Document uses.
            var objects = Objects();
            XElement Of(Guid id) { return objects.Elements().Single(o => (Guid)o.Attribute("UniqueIdentifier") == id); }
            Of(Doc).Add(Entries(new object[] { "name", "Shop", "custom-styles", D(), "default-styles", D() }));
            Of(Ok).Add(Entries(new object[] { "style-overrides", D() }));
            var strings = new List<string>();
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            // Str keeps the string table: the first use of a string appends it and later uses
            // return the same index, so "Shop", used by both an annotation and the document name,
            // is stored once.
            int Str(string s) { if (!strings.Contains(s)) strings.Add(s); return strings.IndexOf(s); }
            // A dictionary is written as its tag, its entry count, then each key and value in
            // turn.
            void Dict(XElement d) { w.Write(1); w.Write(d.Elements("Entry").Count()); foreach (var e in d.Elements("Entry")) { Value(e.Element("Key")); Value(e.Element("Value")); } }
            void Value(XElement v)
            {
                // Key, Value and Item wrappers each hold exactly one child, which is why list
                // items are rewrapped in Item before recursing.
                v = v.Elements().Single();
                // Each kind of value is written as its own tag followed by its data: a count for
                // lists and dictionaries, 16 id bytes for a reference, the number for Integer and
                // Single, and a table index for any other scalar, which here means String.
                if (v.Name == "Dictionary") Dict(v);
                else if (v.Name == "List") { w.Write(2); w.Write(v.Elements().Count()); foreach (var i in v.Elements()) Value(new XElement("Item", i)); }
                else if (v.Name == "Reference") { w.Write(3); w.Write(((Guid)v.Attribute("UniqueIdentifier")).ToByteArray()); }
                else if ((string)v.Attribute("Type") == "Integer") { w.Write(5); w.Write((int)v.Attribute("Value")); }
                else if ((string)v.Attribute("Type") == "Single") { w.Write(7); w.Write((float)v.Attribute("Value")); }
                else { w.Write(8); w.Write(Str((string)v.Attribute("Value"))); }
            }
            // Each object is written as a tag, its 16 id bytes, the table index of its type name,
            // and its properties as a dictionary.
            foreach (var o in objects.Elements())
            {
                w.Write(9); w.Write(((Guid)o.Attribute("UniqueIdentifier")).ToByteArray()); w.Write(Str((string)o.Attribute("TypeName"))); Dict(o);
            }
            // A closing tag follows the last object.
            w.Write(14);
            // The body goes to memory first because the string table, which the file holds ahead
            // of the body, is complete only once every object has been written.
            using (var gz = new BinaryWriter(new GZipStream(File.Create(file), CompressionMode.Compress)))
            {
                // The fixed leading values end with the count of table entries that follow.
                foreach (int n in new[] { 13, 3, 1, 0, 0, 10, strings.Count }) gz.Write(n);
                for (int i = 0; i < strings.Count; i++)
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strings[i]);
                    // Each table entry is a tag, its index, another tag, the UTF-8 byte length and
                    // the bytes.
                    gz.Write(11); gz.Write(i); gz.Write(12); gz.Write(bytes.Length); gz.Write(bytes);
                }
                gz.Write(body.ToArray());
            }
        }

        [Fact]
        public void Version2XmlDocumentLoadsItsPagesWidgetsAndAnnotations()
        {
            var template = new DesignDocument();
            // An empty DesignDocument serves as the template.
            var doc = new XmlDocumentLoadingContext(Version2Document(), template).Load();

            Assert.Equal("Shop", doc.Name);
            // The tree holds just the one node, so Single also checks that no other page was made.
            Page home = doc.Sitemap.GetPage(doc.Sitemap.Tree.All.Single());
            Assert.Equal("Home", home.Name);
            var ok = (Button)home.Diagram.DiagramObjects.Cast<DiagramObject>().Single();
            Assert.Equal("Send order", ok.Text);
            Assert.Equal(new PointF(10, 20), (PointF)ok.Location);
            // The annotation's name is read into NameOld, while its label becomes the widget's
            // Name.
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

            // Loading against the template gives the document its own default styles: a different
            // Style object from the template's, with centred horizontal alignment.
            var doc = DocumentSaving.LoadDesignDocument(src, template);
            Style button = doc.GetDefaultStyle("Quaratia:DiagramObject:Button");
            Assert.NotSame(template.GetDefaultStyle("Quaratia:DiagramObject:Button"), button);
            Assert.Equal(StringAlignment.Center, button.HorizontalAlignment);
            // The two conversion stages and the save run between ApplicationFiles.Initialize and
            // Cleanup.
            ApplicationFiles.Initialize();
            doc.ConvertFor35Stage1();
            doc.ConvertFor35Stage2();
            DocumentSaving.Save(doc, target);
            ApplicationFiles.Cleanup();

            // The saved file is gzip-compressed, and once decompressed it still holds the button's
            // text.
            using (var saved = new StreamReader(new GZipStream(File.OpenRead(target), CompressionMode.Decompress)))
                Assert.Contains("Send order", saved.ReadToEnd());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OldDocumentsAreToldApartAndA31DocumentConvertsToTheCurrentModel()
        {
            // Register gives a mock platform; its ApplicationFiles becomes a mock that keeps the
            // real temporary paths and changes only StartupPath.
            var platform = ModelPlatform.Register();
            // The model copies its files from the program folder: here the test's, not the test host's.
            var real = platform.Object.ApplicationFiles;
            var files = new Mock<Quaratia.Platform.IApplicationFiles>();
            files.Setup(f => f.StartupPath).Returns(AppDomain.CurrentDomain.BaseDirectory);
            files.Setup(f => f.AppTemporaryPath).Returns(real.AppTemporaryPath);
            files.Setup(f => f.RunningInstanceTemporaryPath).Returns(real.RunningInstanceTemporaryPath);
            platform.Setup(p => p.ApplicationFiles).Returns(files.Object);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string xml = Path.Combine(dir, "old.xml"), old = Path.Combine(dir, "old.rp"), current = Path.Combine(dir, "new.rp");
            Version2Document().Save(xml);
            SaveVersion31Document(old);
            // Step1 loads FileIO's template from the test host's folder: it is given the shipped one instead.
            var template = DocumentSaving.LoadDesignDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Legacy", "LegacyTemplate.rp"), null);
            // GetField finds the private static field by name, so renaming it in FileIO makes
            // GetField return null and this line throw.
            typeof(FileIO).GetField("_DocTemplate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, template);

            var loader = new LegacyFileLoader();
            // The eight steps are called in their numbered order on one loader, and Step8 hands
            // back the converted document and its packages.
            loader.Step1Prepare();
            loader.Step2LoadLegacyFile(old);
            loader.Step3DoConversionStages();
            loader.Step4SaveFileTo();
            loader.Step5LoadFileIntoMemory();
            loader.Step6LoadContexts();
            loader.Step7ProcessContexts();
            Current.DesignDocument doc;
            Current.PackageObject[] packages;
            loader.Step8Finish(out doc, out packages);

            var map = doc.Sitemap;
            var home = map.Tree.Children.Single();
            Assert.Equal("Home", map.GetNodeName(home));
            var page = packages.OfType<Current.Page>().Single();
            // The sitemap node points at the page by its package id.
            Assert.Equal(map.GetObjectFromNode(home), page.PackageId);
            var ok = (Current.Objects.Button)page.Diagram.DiagramObjects.Cast<Current.DiagramObject>().Single();
            Assert.Equal("Send order", ok.Text);
            Assert.Equal("submit button", ok.Name);
            // The location survives the conversion as an AxPointF with the same coordinates.
            Assert.Equal(new Quaratia.Platform.Drawing.AxPointF(10, 20), ok.Location);

            var file = new Current.Saving.DocumentFile { FileName = current };
            file.SetDocument(doc, Current.Saving.DocumentChangeAction.FileLoad, true, false);
            file.Save();
            // Both old encodings, the 2.0 XML and the gzip 3.1 file, count as legacy.
            Assert.True(LegacyFileLoader.IsLegacyFile(xml));
            Assert.True(LegacyFileLoader.IsLegacyFile(old));
            // A current document is kept as a folder of packages.
            Assert.False(LegacyFileLoader.IsLegacyFile(current));
            // Nor does any file inside that folder, nor an unrelated binary such as the test
            // assembly.
            Assert.All(Directory.GetFiles(current, "*", SearchOption.AllDirectories), f => Assert.False(LegacyFileLoader.IsLegacyFile(f)));
            Assert.False(LegacyFileLoader.IsLegacyFile(typeof(LegacyTests).Assembly.Location));
            Directory.Delete(dir, true);
        }

        static T Place<T>(T obj, float x, float y, float width, float height) where T : DiagramObject
        {
            // The location is set first, then the bottom-right box is dragged by width and height
            // with both movements allowed, and Resize applies the new size.
            obj.Location = new PointF(x, y);
            obj.ResizeBoxes[ResizeBoxPosition.BottomRight].MoveBox(new SizeF(width, height), ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown);
            obj.Resize();
            return obj;
        }

        [Fact]
        public void WidgetsRenderWithGdiPlus()
        {
            var doc = new DesignDocument();
            // The rectangle spans x 10 to 50 and y 10 to 40; the button spans x 60 to 110 and y 10
            // to 30.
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
                // (30, 25) is inside the rectangle and shows its red fill, (10, 25) lies on its
                // left edge and shows the black border, (64, 14) is inside the button, and (55,
                // 50) is outside both, so it stays white.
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
            // step counts the answers sent; ticks counts ticks that sent nothing, and after 100 of
            // them, about five seconds at 50 ms, the dialog is closed so a stuck test still ends.
            int step = 0, ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) => {
                // The last open form is taken as the one on top.
                Form top = Application.OpenForms.Cast<Form>().Last();
                if (step < steps.Length && top.Visible)
                    top.BeginInvoke(steps[step++], top);
                else if (++ticks > 100)
                    dialog.Close();
            };
            timer.Start();
            // ShowDialog blocks here and runs the message loop in which the timer's ticks fire.
            dialog.ShowDialog();
            timer.Dispose();
        }

        /// <summary>
        /// Searches nested controls too, and needs exactly one match.
        /// </summary>
        static Control Find(Form form, string name) { return form.Controls.Find(name, true).Single(); }
        static void Click(Form form, string name) { ((IButtonControl)Find(form, name)).PerformClick(); }

        [Fact]
        public void EditorsTakeASelectionAndGiveItBack()
        {
            var doc = new DesignDocument();
            var list = new ListBox(doc);
            list.Options = new ArrayList { new SelectObject(doc, "Red", true), new SelectObject(doc, "Green", false) };
            var editor = new Mock<IDiagramEditor>();
            // Each edit the dialogs apply is committed at once, so the changes reach the list.
            editor.Setup(e => e.ApplyEdit(It.IsAny<DocumentEdit>())).Callback<DocumentEdit>(edit => edit.Commit());
            EditMode mode;

            var dropdown = (Form)list.GetEditor(editor.Object, out mode);
            Assert.Equal(EditMode.ModalDialog, mode);
            // The answers check Green and select Red, rename Red to Crimson through the item
            // editor, add Blue and White through the add-items editor, and finally accept the
            // dropdown.
            Answer(dropdown,
                f => { var checks = (CheckedListBox)Find(f, "CheckList"); checks.SetItemChecked(1, true); checks.SelectedIndex = 0; Click(f, "EditButton"); },
                f => { Assert.IsType<SelectItemEditor>(f); Find(f, "NameTextBox").Text = "Crimson"; Click(f, "OKButton"); },
                f => Click(f, "AddListButton"),
                f => { Assert.IsType<SelectAddItemsEditor>(f); Find(f, "ListTextBox").Text = "Blue\r\nWhite"; Click(f, "OKButton"); },
                f => f.AcceptButton.PerformClick());
            // The added items come after the selected Crimson and before Green.
            Assert.Equal(new[] { "Crimson", "Blue", "White", "Green" }, list.Options.Cast<SelectObject>().Select(o => o.TextValue));
            // Crimson keeps Red's selection, Green is selected by its check, and the new items
            // start unselected.
            Assert.Equal(new[] { true, false, false, true }, list.Options.Cast<SelectObject>().Select(o => o.Selected));

            var button = new Button(doc);
            // The button is placed on the document's first page before its editor is asked for.
            doc.Sitemap.GetPage(doc.Sitemap.Tree.All[0]).Diagram.DiagramObjects.Add(button);
            var panel = (Control)button.GetEditor(editor.Object, out mode);
            Assert.Equal(EditMode.InPlace, mode);
            using (var form = new Form())
            {
                // The diagram editor shows the editor over the widget, and hiding it saves the text.
                form.Controls.Add(panel);
                form.Show();
                // The panel's single text box is where the new text is typed.
                panel.Controls.OfType<TextBoxBase>().Single().Text = "Send";
                panel.Visible = false;
            }
            Assert.Equal("Send", button.Text);
        }

        [Fact]
        public void PrototypeRendersThePagesHtmlAndScripts()
        {
            // The 2.0 document gives the prototype a named document, a page and a button to write.
            var doc = new XmlDocumentLoadingContext(Version2Document(), new DesignDocument()).Load();
            Page home = doc.Sitemap.GetPage(doc.Sitemap.Tree.All.Single());
            var button = (Button)home.Diagram.DiagramObjects[0];
            // The button links back to its own page, which yields the onclick checked in the
            // script below.
            button.AddLink().AddTarget().Hyperlink = "page://" + home.PageFragmentIdentifier;
            // Braces in the text and the notes must reach the HTML as written.
            button.Text = "{Send} order";
            home.Notes = "fresh {daily} bread";

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var prototype = doc.Prototype;
            prototype.DestinationFolder = dir;
            // The settings come from the program folder: here the test's, not the test host's
            // (GUIguidePrototype.xml, read from there directly, is left out with the guidelines).
            prototype.ShowGuidelines = false;
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultSettings", "Prototype_Files");
            // Each private field's name is built from the file name: FrameTemplate.html gives
            // _FrameTemplatePath, PrototypeTemplate.xml gives _PrototypeTemplatePath, and
            // Resources gives _ResourcesFolder.
            foreach (var field in new[] { "FrameTemplate.html", "PrototypeTemplate.xml", "Resources" })
                typeof(Prototype).GetField("_" + Path.GetFileNameWithoutExtension(field) + (field == "Resources" ? "Folder" : "Path"),
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(prototype, Path.Combine(settings, field));
            // Render ends by opening the start page in the browser, or (here) by telling that none could.
            var host = new Form();
            Form message = null;
            Exception error = null;
            // The first answer runs Render on the UI thread and keeps any exception, the second
            // takes the form Render leaves on top and closes it, and the third closes the host.
            Answer(host, f => { try { prototype.Render(); } catch (Exception e) { error = e; } }, f => { message = f; f.Close(); }, f => f.Close());
            Assert.Null(error);
            Assert.IsAssignableFrom<Form>(message);
            // The captured form must be a new one, not the host, so Render did show its message.
            Assert.NotSame(host, message);

            // The start page is named after the document, Shop, and refers to Home.html.
            Assert.Contains("Home.html", File.ReadAllText(Path.Combine(dir, "Shop_Start.html")));
            Assert.Contains("<A href=\"Home.html\" target=\"mainFrame\">", File.ReadAllText(Path.Combine(dir, "SiteTree.html")));
            Assert.True(File.Exists(Path.Combine(dir, "Resources", "doc.gif")));
            Assert.Contains("value=\"{Send} order\"", File.ReadAllText(Path.Combine(dir, "Home.html")));
            Assert.Contains("fresh {daily} bread", File.ReadAllText(Path.Combine(dir, "Notes.html")));
            // Each page's script sits in its own _files folder; the button gets the id u0 and an
            // onclick that opens Home.html.
            string script = File.ReadAllText(Path.Combine(dir, "Home_files", "ubiquity_script.js"));
            Assert.Contains("var u0 = document.getElementById(\"u0\");", script);
            Assert.Contains("u0.onclick = function() { UbiquityOpen(\"Home.html\", \"\"); return false; };", script);
            Directory.Delete(dir, true);
        }
    }
}

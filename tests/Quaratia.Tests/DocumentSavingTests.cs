/*
 * Round-trips documents through DocumentFile: a blank document's contents, and the save and load
 * of pages with styles, annotations and interactions. It also covers generator settings, the
 * temporary copy, file locking and failed loads. The platform comes from ModelPlatform.Register as
 * a Moq mock, so drawing calls and locks can be set up and verified. SaveAs gives every save a new
 * temporary file name, and LoadFrom fails the test when a load fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Generators;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Xunit;

namespace Quaratia.Tests
{
    [Collection("Platform")]
    public class DocumentSavingTests
    {
        [Fact]
        public void ANewBlankDocumentHoldsItsPagesStylesFieldsAndGenerators()
        {
            ModelPlatform.Register();
            var file = new DocumentFile();
            // The blank standard document comes with its sitemap, styles and annotation fields,
            // the OnLoadVariable global and three generator configurations.
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            DesignDocument doc = file.Document;

            Node home = doc.Sitemap.Tree.Children[0];
            Assert.Equal("Home", doc.Sitemap.GetNodeName(home));
            Assert.Equal(new[] { "Page 1", "Page 2", "Page 3" }, home.Children.Select(n => doc.Sitemap.GetNodeName(n)));
            // There are four page packages: Home plus its three pages.
            Assert.Equal(4, doc.DepthFirstPagePackageIdList.Length);
            Assert.Equal(0, doc.MasterMap.Tree.NumberChildren);
            Assert.NotNull(doc.StyleSheet.GetDefaultStyle("Quaratia:DiagramObject:ButtonShape"));
            Assert.NotNull(doc.PageStyleSheet.DefaultPageStyle);
            DocumentPropertyKey fields = doc.DiagramObjectAnnotationFieldSet.PropertyKey;
            // There are eight default annotation fields, and Status offers a list of three values.
            Assert.Equal(new[] { "Description", "Status", "Benefit", "Effort", "Risk", "Stability", "Target Release", "Assigned To" }, fields.KeyNames);
            Assert.Equal(new[] { "Proposed", "Approved", "Incorporated" }, fields.GetPropertySelectListItems("Status"));
            Assert.Equal(new[] { "OnLoadVariable" }, doc.GlobalVariableSet.GlobalVariableNames);
            Assert.Equal(3, doc.GeneratorConfigPackageIds.Count());
        }

        [Fact]
        public void ADocumentSavedThroughItsFileLoadsWithTheSameContent()
        {
            var platform = ModelPlatform.Register();
            // saving a page draws its thumbnail
            IGraphics gfx = new Mock<IGraphics>().Object;
            // Moq makes the out argument return the graphics set up here, and each call gets a
            // fresh image.
            Mock.Get(platform.Object.DrawingServices).Setup(d => d.CreateBitmapWithGraphics(It.IsAny<float>(), It.IsAny<float>(), out gfx)).Returns(() => new Mock<IImage>().Object);
            // The preview callback writes 9000 zero bytes into the stream it is given.
            Mock.Get(platform.Object.DrawingServices).Setup(d => d.GetDiagramPreview(It.IsAny<IImage>(), It.IsAny<Stream>())).Callback((IImage image, Stream s) => s.Write(new byte[9000], 0, 9000));
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            DesignDocument doc = file.Document;
            // In depth-first order, index 0 is Home, 1 is Page 1 and 2 is Page 2.
            Guid[] pageIds = doc.DepthFirstPagePackageIdList;

            var page = new Page(doc);
            // The new page takes Page 1's package id, so saving it replaces that page's content.
            page.SetPackageId(pageIds[1]);
            var box = new ButtonShape(page) { Name = "Box", Location = new AxPointF(10, 20) };
            box.SetSize(new AxSizeF(120, 40));
            var heading = new WidgetStyle(doc.StyleSheet, false, "Heading");
            doc.StyleSheet.AddCustomStyle(heading);
            var style = WidgetStyle.GetNonOverriddenStyle(page);
            style.BoldProp.ValueAsObject = true;
            // The style sets bold itself and takes the rest from Heading as its base.
            style.BaseStyleProp.ValueAsObject = heading.Id;
            box.Style = style;
            page.Diagram.DiagramObjects.Add(box);
            // The widget gets its annotation before a value is set on it.
            box.Annotate();
            box.Annotation.SetPropertyValue("Status", "Approved");
            var click = new InteractionCase(page) { Description = "Case 1" };
            // The case goes under the OnClick event node, and the link goes under the case,
            // pointing at Page 2.
            Node caseNode = box.InteractionMap.AddNode(null, box.InteractionMap.GetEventNode(InteractionEventType.OnClick), 0, click);
            var link = new InteractionLinkCurrentAction(page);
            link.Target.TargetType = InteractionTargetType.Page;
            link.Target.TargetPagePackageId = pageIds[2];
            box.InteractionMap.AddNode(null, caseNode, 0, link);
            doc.GlobalVariableSet.AddGlobalVariable("Count");
            // SavePackage writes to the file's temporary copy, and SaveAs then writes the whole
            // document out.
            file.SavePackage(page);

            string path = SaveAs(file);
            // Moq counts every call since setup, so Once means the preview was drawn a single time
            // across both the package save and the file save.
            Mock.Get(platform.Object.DrawingServices).Verify(d => d.GetDiagramPreview(It.IsAny<IImage>(), It.IsAny<Stream>()), Times.Once());

            DocumentFile loaded = LoadFrom(path);
            DesignDocument doc2 = loaded.Document;
            // Page order, names and globals come back as saved, with Count after OnLoadVariable.
            Assert.Equal(pageIds, doc2.DepthFirstPagePackageIdList);
            Assert.Equal("Page 1", doc2.GetPackageInfo(pageIds[1]).PackageName);
            Assert.Equal(new[] { "OnLoadVariable", "Count" }, doc2.GlobalVariableSet.GlobalVariableNames);

            var page2 = (Page)loaded.LoadPackage(pageIds[1], "Quaratia:Page");
            var box2 = (ButtonShape)page2.Diagram.DiagramObjects.Single();
            Assert.Equal("Box", box2.Name);
            Assert.Equal(new AxRectangleF(10, 20, 120, 40), box2.Rectangle);
            Assert.True(box2.Bold);
            // The loaded style's base style id still resolves to Heading in the loaded style
            // sheet.
            Assert.Equal("Heading", doc2.StyleSheet.GetCustomStyle(box2.Style.BaseStyleProp.Value).Name);
            Assert.Equal("Approved", box2.Annotation.GetPropertyValue("Status"));
            var case2 = (InteractionCase)box2.InteractionMap.GetCases(InteractionEventType.OnClick).Cast<object>().Single();
            Assert.Equal("Case 1", case2.Description);
            var link2 = (InteractionLinkCurrentAction)box2.InteractionMap.GetActions(case2).Cast<object>().Single();
            Assert.Equal(pageIds[2], link2.Target.TargetPagePackageId);
        }

        [Fact]
        public void ChangesStayInTheTemporaryCopyUntilSavedAndTheFileIsLockedWhileOpen()
        {
            var platform = ModelPlatform.Register();
            // Every lock attempt succeeds.
            platform.Setup(p => p.LockDocument(It.IsAny<string>())).Returns(true);
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            string path = SaveAs(file);
            platform.Verify(p => p.LockDocument(path), Times.Once());

            // A new generator configuration needs its package info in the document before its
            // package can be saved and loaded by id.
            var spec = new Word2007SpecificationGeneratorConfiguration(file.Document);
            file.Document.CreatePackageInfo(spec.PackageId, spec.TypeName);
            spec.Name = "Word Spec 2";
            file.SavePackage(spec);
            Assert.NotNull(file.LoadPackage(spec.PackageId, spec.TypeName));
            // The package was saved into the temporary copy only. This file finds it, but a fresh
            // load of the file on disk does not.
            Assert.Null(LoadFrom(path).LoadPackage(spec.PackageId, spec.TypeName));

            // Saving releases the file once. Verify counts LockDocument calls from every
            // DocumentFile that uses this platform mock, not only from this one.
            file.Save();
            platform.Verify(p => p.ReleaseDocument(path), Times.Once());
            platform.Verify(p => p.LockDocument(path), Times.Exactly(3));
            // After Save, the file on disk holds the new package.
            Assert.NotNull(LoadFrom(path).LoadPackage(spec.PackageId, spec.TypeName));
        }

        [Fact]
        public void GeneratorSettingsAreKeptThroughSaveAndLoad()
        {
            ModelPlatform.Register();
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            DesignDocument doc = file.Document;
            // There are three configurations, and index 2 is the CSV annotation report.
            Guid[] configIds = doc.GeneratorConfigPackageIds.ToArray();
            Guid page2 = doc.DepthFirstPagePackageIdList[2];

            var proto = (HtmlPrototypeGeneratorConfiguration)LoadConfig(file, doc.DefaultPrototypeConfigPackageId);
            Assert.Equal("Html Prototype 1", proto.Name);
            proto.GenerateAllPages = false;
            // Only Page 2 is to be generated.
            proto.PageIdsToGenerate = new[] { page2 };
            proto.LinkStyle = PrototypeLinkStyle.DisplayMultipleTargetsOnly;
            file.SavePackage(proto);
            var spec = (Word2007SpecificationGeneratorConfiguration)LoadConfig(file, doc.DefaultSpecConfigPackageId);
            spec.Word2007SpecOptions.OutputDocxFilePath = "spec.docx";
            spec.Word2007SpecOptions.TwoColumnLayout = true;
            file.SavePackage(spec);
            var csv = (CsvAnnotationReportGeneratorConfiguration)LoadConfig(file, configIds[2]);
            csv.ObjectReportPath = "widgets.csv";
            csv.ShowScreenshot = false;
            file.SavePackage(csv);

            // A single save and load carries all three edited configurations.
            DocumentFile loaded = LoadFrom(SaveAs(file));
            Assert.Equal(configIds, loaded.Document.GeneratorConfigPackageIds);
            proto = (HtmlPrototypeGeneratorConfiguration)LoadConfig(loaded, loaded.Document.DefaultPrototypeConfigPackageId);
            Assert.False(proto.GenerateAllPages);
            Assert.Equal(new[] { page2 }, proto.PageIdsToGenerate);
            Assert.Equal(PrototypeLinkStyle.DisplayMultipleTargetsOnly, proto.LinkStyle);
            spec = (Word2007SpecificationGeneratorConfiguration)LoadConfig(loaded, loaded.Document.DefaultSpecConfigPackageId);
            // The name was not edited, so it is still the default.
            Assert.Equal("Word Spec 1", spec.Name);
            // OutputDocxFilePath on the configuration reads the path that was set through its
            // options.
            Assert.Equal("spec.docx", spec.OutputDocxFilePath);
            Assert.True(spec.Word2007SpecOptions.TwoColumnLayout);
            csv = (CsvAnnotationReportGeneratorConfiguration)LoadConfig(loaded, configIds[2]);
            Assert.Equal("widgets.csv", csv.ObjectReportPath);
            Assert.False(csv.ShowScreenshot);
            // a field listed twice is dropped, not looped over for ever
            var fields = csv.AnnotationPropertyNameSelectObjects;
            // The duplicate copies the first field's text. The count runs on a worker task, and
            // the wait of up to five seconds keeps a hang from blocking the run. The result must
            // match the number of distinct texts.
            fields.Add(new SelectObject(csv, fields[0].TextValue, true));
            var count = Task.Run(() => csv.AnnotationPropertyNameSelectObjects.Count);
            Assert.True(count.Wait(5000));
            Assert.Equal(fields.Select(f => f.TextValue).Distinct().Count(), count.Result);
        }

        [Fact]
        public void ALoadThatFailsOrIsCancelledKeepsTheOpenDocument()
        {
            ModelPlatform.Register();
            var file = new DocumentFile();
            DesignDocument.CreateBlankDesignDocument(file, DesignDocumentType.Standard);
            DesignDocument doc = file.Document;
            string path = SaveAs(file);
            string error;

            // A missing path fails with an error.
            Assert.False(file.Load(path + "-missing", out error));
            Assert.NotNull(error);
            // A directory holding an unrelated text file also fails to load.
            string notes = Directory.CreateDirectory(path + "-notes").FullName;
            File.WriteAllText(Path.Combine(notes, "notes.txt"), "not a document");
            Assert.False(file.Load(notes, out error));
            Assert.NotNull(error);
            // A BeforeFileLoaded handler can cancel the load, and its message becomes the error.
            file.BeforeFileLoaded += (sender, e) => { e.Cancel = true; e.CancelMessage = "in use"; };
            Assert.False(file.Load(path, out error));
            Assert.Equal("in use", error);
            // After all three failures, the file still holds the first document and its name.
            Assert.Same(doc, file.Document);
            Assert.Equal(path, file.FileName);
        }

        /// <summary>
        /// Loads a generator configuration by id, taking its type name from the document's package
        /// info.
        /// </summary>
        private static GeneratorConfiguration LoadConfig(DocumentFile file, Guid id)
        {
            return (GeneratorConfiguration)file.LoadPackage(id, file.Document.GetPackageInfo(id).PackageTypeName);
        }

        private static string SaveAs(DocumentFile file)
        {
            // A new GUID under the temp folder gives each save its own file.
            file.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            file.Save();
            return file.FileName;
        }

        private static DocumentFile LoadFrom(string path)
        {
            var file = new DocumentFile();
            string error;
            // The load error becomes the assertion message.
            Assert.True(file.Load(path, out error), error);
            return file;
        }
    }
}

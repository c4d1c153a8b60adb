/*
 * Converts legacy design documents through static steps that share one loaded document and one
 * cached template. Step1 initializes application files and loads the template once. Step2 loads
 * the source against it. Step3 forces pixel units and runs two conversion stages. Step4 saves and
 * then clears the shared state for the next file.
 */
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1 {
    class FileIO {
        private FileIO() { }

        private static DesignDocument _Document;

        private static DesignDocument _DocTemplate;

        [ComVisible(true)]
        public static bool IsLegacyFile(string fileName) {
            // A current document is kept as a folder.
            if (Directory.Exists(fileName))
                return false;
            // The same stream goes to both checks, and the second runs only when the first returns
            // false.
            Stream fileStream = File.OpenRead(fileName);
            bool ret = DocumentSaving.IsUbiquityVersion3Document(fileStream) ||
                DocumentSaving.IsUbiquityVersion2Document(fileStream);
            fileStream.Close();
            return ret;
        }

        [ComVisible(true)]
        public static void Step1PrepareFiles() {
            ApplicationFiles.Initialize();
            // The template is loaded once and kept across conversions; LoadTemplate forces a
            // reload.
            if (_DocTemplate == null)
                LoadTemplate();
        }

        [ComVisible(true)]
        public static void Step2LoadLegacyFile(string srcFile) {
            // Needs Step1 first so that the template is loaded.
            _Document = DocumentSaving.LoadDesignDocument(srcFile, _DocTemplate);
        }

        [ComVisible(true)]
        public static void Step3DoConversionStages() {
            // Units are switched before the conversion stages so that they run on pixel
            // measurements.
            if (_Document.MeasurementUnits != DiagramUnits.Pixels)
                _Document.MeasurementUnits = DiagramUnits.Pixels;
            _Document.ConvertFor35Stage1();
            _Document.ConvertFor35Stage2();
        }

        [ComVisible(true)]
        public static void Step4SaveFileTo(string targetFile) {
            DocumentSaving.Save(_Document, targetFile);
            // Dropping the document and clearing all persistable objects lets the next file start
            // from Step2 without leftovers.
            _Document = null;
            PersistableObject.ClearAllObjects();
            ApplicationFiles.Cleanup();
        }

        [ComVisible(true)]
        public static void LoadTemplate() {
            // The template is read from the Legacy folder under the startup path and is loaded
            // with no template of its own.
            _DocTemplate = DocumentSaving.LoadDesignDocument(Path.Combine(Application.StartupPath, "Legacy", "LegacyTemplate.rp"), (PersistableDocument)null);
        }
    }
}
